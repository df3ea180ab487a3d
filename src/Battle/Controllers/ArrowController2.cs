/*
 * Draws an aiming preview in two modes chosen by the bounce count. With a count of 1 it casts only
 * against the Border layer over 10 * factor units. It draws a solid line for the first 60% and a
 * transparent line for the rest, both cut short at a border. With more bounces it casts against
 * Block and Border over 40 units and draws reflected segments. Colour gradients are copied from
 * two template line renderers on every Show.
 */
using Battle.Components;
using UnityEngine;
using Util;
using Random = UnityEngine.Random;

namespace Battle.Controllers
{
    public class ArrowController2 : MonoBehaviour
    {
        public BallController BallController;

        [Header("Draw Arrow")] 
        [SerializeField] private Transform _lazerParent;
        [SerializeField] private LineRenderer[] _lazerLines;
        [SerializeField] private SpriteRenderer _hitEffect;
        [SerializeField] private ParticleSystem _sparkEffectPrefab;
        [SerializeField] private LineRenderer _normalLineTemplate;
        [SerializeField] private LineRenderer _transparentLineTemplate;
        private ParticleSystem _sparkEffect;
        private bool _enableCircleCast;
        private float _circleCastRadius;

        private int _laserBounceCount = 1;
        /// <summary>
        /// Mask for bounce mode; _borderLayer alone serves the single-line preview.
        /// </summary>
        private int _blockAndBorderLayer;
        private int _borderLayer;

        /// <summary>
        /// True between Show and Hide, since it reads whether the laser parent is active.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _lazerParent.gameObject.activeSelf;
            }
        }
        
        // Use this for initialization
        public void Start()
        {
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

            _blockAndBorderLayer = LayerMask.GetMask("Block", "Border");
            _borderLayer = LayerMask.GetMask("Border");
        }

        public void Hide()
        {
            _lazerParent.gameObject.SetActive(false);
        }

        public void Show(Vector2 touchPosition, float factor)
        {
            // Solid mode depends only on _laserBounceCount, so it changes only through
            // UpdateArrow.
            bool solidFirstLine = _laserBounceCount == 1;
            
            _lazerParent.gameObject.SetActive(true);
            // factor scales the preview only in solid mode: a factor of 0.5 gives 5 units, while
            // bounce mode always uses 40.
            float maxBounceDistance = 10 * factor;
            int layerMask = _borderLayer;
            
            if(!solidFirstLine)
            {
                maxBounceDistance = 40;
                layerMask = _blockAndBorderLayer;
            }
            
            Vector2 startPosition = new Vector2(BallController.StartPosition.position.x, BallController.StartPosition.position.y);
            Vector2 direction = touchPosition.normalized;

            _lazerLines[0].SetPosition(0, startPosition);
            RaycastHit2D hit = GetRayCastHit(startPosition, direction, maxBounceDistance, layerMask);
            Vector2 newDirection = Vector2.zero;

            // All lines start hidden on each call, and only the ones drawn below are shown again.
            for(int i = 0; i < _lazerLines.Length; i++)
            {   
                _lazerLines[i].gameObject.SetActive(false);
            }

            if (solidFirstLine)
            {
                // The solid part spans 60% of the full length: with 5 units it ends 3 units out,
                // and the transparent part runs on to 5.
                Vector2 firstTransparentLinePoint = startPosition + direction * (maxBounceDistance * 0.6f);
                Vector2 lastTransparentLinePoint = startPosition + direction * maxBounceDistance;

                if(hit.collider != null)
                {
                    float firstDistance = Vector2.Distance(startPosition, firstTransparentLinePoint);
                    float lastDistance = Vector2.Distance(startPosition, hit.point);
                    // When a border is closer, the split keeps the same 3-unit distance along the
                    // shorter line. A hit 4 units away gives t = 0.75 and a split 3 units out.
                    // Vector2.Lerp clamps t to 1, so a hit under 3 units leaves no transparent
                    // part.
                    firstTransparentLinePoint = Vector2.Lerp(startPosition, hit.point, firstDistance/lastDistance);
                    lastTransparentLinePoint = hit.point;
                }
                else
                {
                    // No border within reach: the marker goes to the preview's end.
                    hit.point = lastTransparentLinePoint;
                }

              

                _lazerLines[0].colorGradient = _normalLineTemplate.colorGradient;
                _lazerLines[0].SetPosition(1, firstTransparentLinePoint);

                _lazerLines[1].colorGradient = _transparentLineTemplate.colorGradient;

                _lazerLines[1].SetPosition(0, firstTransparentLinePoint);
                _lazerLines[1].SetPosition(1, lastTransparentLinePoint);
                _lazerLines[1].gameObject.SetActive(true);
            }
            else if(hit.collider != null)
            {
                // In bounce mode the first segment's end is updated only when the cast hits
                // something.
                _lazerLines[0].colorGradient = _normalLineTemplate.colorGradient;
                _lazerLines[0].SetPosition(1, hit.point);
            }

            _lazerLines[0].gameObject.SetActive(true);

            int lineEnableCount = 1;

            // Solid mode means a count of 1, so this loop runs only in bounce mode and never
            // overwrites the transparent part held in _lazerLines[1].
            for (int i = 1; i < _laserBounceCount && i < _lazerLines.Length; i++)
            {
                _lazerLines[i].SetPosition(0, hit.point);
                newDirection = Vector2.Reflect(direction, hit.normal);
                // Each bounce uses the same range and mask as the first cast.
                hit = GetRayCastHit(hit.centroid, newDirection, maxBounceDistance, layerMask);

                _lazerLines[i].colorGradient = _normalLineTemplate.colorGradient;
                _lazerLines[i].SetPosition(1, hit.point);
                _lazerLines[i].gameObject.SetActive(true);

                direction = newDirection;

                lineEnableCount++;

                if (hit.collider == null || hit.collider.GetComponent<Floor>() != null)
                    break;
            }

            // The marker goes to the last hit point, which in solid mode is the border hit or the
            // end of the preview.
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
                    // No colour is set on the spark in this class, so it keeps the colour from its
                    // prefab.
                    if(hit.collider.GetComponent<Block>() != null)
                    {
                        _sparkEffect.gameObject.SetActive(true);
                        
                        // Arc naturally doesn't work with angles greater than 90, so we need to make it less
                        float rotation = Mathf.Abs(rotationAngle.z % 45f);
                        // An angle of -30 gives 30 after Abs, so the arc is 120.
                        float arc = 180 - rotation * 2;
                        ParticleSystem.ShapeModule shape = _sparkEffect.shape;
                        shape.arc = arc;
                        ParticleSystem.EmissionModule emission = _sparkEffect.emission;
                        emission.enabled = true;
                    }
                    else
                    {
                        ParticleSystem.EmissionModule emission = _sparkEffect.emission;
                        emission.enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// distance and layerMask come from the mode chosen in Show.
        /// </summary>
        private RaycastHit2D GetRayCastHit(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            if(_enableCircleCast)
            {
                return Physics2D.CircleCast(origin, _circleCastRadius, direction, distance, layerMask);
            }
            else
            {
                return Physics2D.Raycast(origin, direction, distance, layerMask);
            }
        }

        /// <summary>
        /// Moving laserBounceCount between 1 and larger values switches Show between its two modes.
        /// </summary>
        public void UpdateArrow(int laserBounceCount, bool enableCircleCast, float circleCastRadius)
        {
            this._laserBounceCount = laserBounceCount;
            this._enableCircleCast = enableCircleCast;
            this._circleCastRadius = circleCastRadius;
        }
    }
}
