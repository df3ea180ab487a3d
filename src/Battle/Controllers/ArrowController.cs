/*
 * Draws the aiming laser from the ball launch point. The first segment runs to whatever
 * Block-layer collider lies within 40 units, followed by reflected segments up to the configured
 * bounce count, and a hit marker with a spark effect sits at the final point. Start prepares the
 * lines and layer mask, and UpdateArrow sets the bounce count and whether casts use a circle of
 * the given radius. Show redraws everything for one aim direction.
 */
using Battle.Components;
using Util;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Battle.Controllers
{
    public class ArrowController : MonoBehaviour
    {
        public BallController Balls;

        [Header("Draw Arrow")] 
        [SerializeField] private Transform _lazerParent;
        [SerializeField] private LineRenderer[] _lazerLines;
        [SerializeField] private SpriteRenderer _hitEffect;
        [SerializeField] private ParticleSystem _sparkEffectPrefab;
        private ParticleSystem _sparkEffect;
        private bool _enableCircleCast;
        private float _circleCastRadius;

        private int _laserBounceCount = 1;
        private int _blockLayer;

        // Use this for initialization
        public void Start()
        {
            // The spark is parented to the hit marker, so it follows the marker's position and
            // rotation.
            GameObject sparkObject = Instantiate(_sparkEffectPrefab.gameObject, _hitEffect.transform);
            _sparkEffect = sparkObject.GetComponent<ParticleSystem>();

            _lazerParent.gameObject.SetActive(false);
            _sparkEffect.gameObject.SetActive(false);
            _hitEffect.gameObject.SetActive(true);

            for (int i = 0; i < _lazerLines.Length; i++)
            {
                _lazerLines[i].gameObject.SetActive(false);
                _lazerLines[i].sortingLayerName = "Effect";
            }

            _blockLayer = LayerMask.GetMask("Block");
        }

        public void Hide()
        {
            _lazerParent.gameObject.SetActive(false);
        }

        /// <summary>
        /// touchPosition is normalized, so it acts only as a direction and its length does not
        /// matter.
        /// </summary>
        public void Show(Vector2 touchPosition)
        {
            _lazerParent.gameObject.SetActive(true);
            Vector2 startPosition = new Vector2(Balls.StartPosition.position.x, Balls.StartPosition.position.y);
            Vector2 direction = touchPosition.normalized;

            _lazerLines[0].SetPosition(0, startPosition);
            RaycastHit2D hit = GetRayCastHit(startPosition, direction);
            Vector2 newDirection = Vector2.zero;
            
            _lazerLines[0].SetPosition(1, hit.point);
            _lazerLines[0].gameObject.SetActive(true);

            int lineEnableCount = 1;

            // Each segment reflects the previous direction off the last surface. A bounce count of
            // 1 draws only the first segment, and the number of line renderers caps the rest.
            for (int i = 1; i < _laserBounceCount && i < _lazerLines.Length; i++)
            {
                _lazerLines[i].SetPosition(0, hit.point);
                newDirection = Vector2.Reflect(direction, hit.normal);
                // For circle casts the centroid is the circle's centre at contact rather than the
                // surface point, so the next cast starts from where the circle was; for raycasts
                // it equals the point.
                hit = GetRayCastHit(hit.centroid, newDirection);

                _lazerLines[i].SetPosition(1, hit.point);
                _lazerLines[i].gameObject.SetActive(true);

                direction = newDirection;

                lineEnableCount++;

                // Stops once the beam finds nothing in range or reaches the Floor.
                if (hit.collider == null || hit.collider.GetComponent<Floor>() != null)
                    break;
            }

            // Hides segments left over from a longer previous aim.
            for (int i = lineEnableCount; i < _lazerLines.Length; i++)
            {
                _lazerLines[i].gameObject.SetActive(false);
            }

            // Signed angle of the surface normal from straight down, used as the marker's z
            // rotation: a normal of (1, 0) gives 90 and (-1, 0) gives -90.
            float angle = Vector2.Angle(Vector2.down, hit.normal);
            if (hit.normal.x  < 0)
            {
                angle = -angle;
            }

            Vector3 rotationAngle = new Vector3(0, 0, angle);
            _hitEffect.transform.position = hit.point;
            _hitEffect.transform.eulerAngles = rotationAngle;

            if (LocalDataHelper.EnableVFX(LocalDataHelper.EffectType.AimEffect))
            {
                if (hit.collider != null)
                {
                    Block block = hit.collider.GetComponent<Block>();
                    if(block != null)
                    {
                        _sparkEffect.gameObject.SetActive(true);
                        BossBlockColor bossBlockColor = hit.collider.GetComponent<BossBlockColor>();
                        ParticleSystem.MainModule main = _sparkEffect.main;
                        main.startColor = Block.calcColor(block.Value, block.StartLevel, bossBlockColor != null);
                        
                        // Arc naturally doesn't work with angles greater than 90, so we need to make it less
                        float rotation = Mathf.Abs(rotationAngle.z % 45f);
                        // An angle of 60 leaves 15 after the modulo, so the arc is 150; multiples
                        // of 45 give the full 180.
                        float arc = 180 - rotation * 2;
                        ParticleSystem.ShapeModule shape = _sparkEffect.shape;
                        shape.arc = arc;
                        ParticleSystem.EmissionModule emission = _sparkEffect.emission;
                        emission.enabled = true;
                    }
                    else
                    {
                        // A non-block collider stops new sparks but leaves the spark object
                        // active.
                        ParticleSystem.EmissionModule emission = _sparkEffect.emission;
                        emission.enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Both cast kinds reach 40 units and see only the Block layer.
        /// </summary>
        private RaycastHit2D GetRayCastHit(Vector2 origin, Vector2 direction)
        {
            if(_enableCircleCast)
            {
                return Physics2D.CircleCast(origin, _circleCastRadius, direction, 40f, _blockLayer);
            }
            else
            {
                return Physics2D.Raycast(origin, direction, 40f, _blockLayer);
            }
        }

        /// <summary>
        /// The new settings take effect on the next Show call.
        /// </summary>
        public void UpdateArrow(int laserBounceCount, bool enableCircleCast, float circleCastRadius)
        {
            this._laserBounceCount = laserBounceCount;
            this._enableCircleCast = enableCircleCast;
            this._circleCastRadius = circleCastRadius;
        }
    }
}
