/*
 * Tracks hits toward unlocking the stars of the current constellation, which is stored in
 * G.ProfileService.CurrentConstellation, and swaps the constellation prefab shown under this
 * object. Init loads the saved hit count and threshold and instantiates the saved constellation.
 * AddCurrentHitCount then unlocks one star each time the count reaches the threshold and raises
 * OnUnlockStar. At the final star it raises OnUnlockConstellation instead and blocks further
 * unlocks until ShowRevealEffect clears the flag. HideConstellation saves the next constellation
 * and shows it, and ActiveLastStar lights the final star directly and reports it to
 * TrackingManager.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace Battle.Constellation
{
    public class ConstellationCollector : MonoBehaviour
    {
        [Header("- List Constellaltion -")]
        [SerializeField] private List<ConstellationData> _listConstellation;
        [Header("Effects")]
        [SerializeField] private SkeletonAnimation _revealEffect;
        /// <summary>
        /// Seconds the reveal effect stays visible; the Spine animation is time-scaled to fill
        /// exactly this span.
        /// </summary>
        [SerializeField, Range(0.1f, 3)] private float _revealAnimTime = 3;
        private Constellation _currentConstellation;
        /// <summary>
        /// Hits needed for one star, read again from the profile after each non-final star unlock.
        /// </summary>
        private int _totalHpToUnlock;
        /// <summary>
        /// Local copy of the saved CurrentHit, reduced by _totalHpToUnlock when a star unlocks.
        /// </summary>
        private int _currentHitCount;
        /// <summary>
        /// Set when the final star's hits are reached; it stops AddCurrentHitCount from unlocking
        /// until ShowRevealEffect clears it.
        /// </summary>
        private bool _isUnlockingLastStar;

        public event UnlockConstellationHandler OnUnlockConstellation;
        public event UnlockStarHandler OnUnlockStar;
        
        /// <summary>
        /// Must run before hits are added, since it sets the threshold and creates the
        /// _currentConstellation that the unlock methods read.
        /// </summary>
        public void Init()
        {
            var currentConstellation = G.ProfileService.CurrentConstellation;
            _currentHitCount = currentConstellation.CurrentHit;
            _totalHpToUnlock = G.ProfileService.MaxHpToUnlock;
            
            setActiveConstellation(currentConstellation.Id, currentConstellation.CurrentIndex);
        }

        public void AddCurrentHitCount(int hit = 1)
        {
            // Both saved counters grow even while the last star is pending; only CurrentHit is
            // spent on unlocks, while TotalHit keeps the lifetime sum.
            G.ProfileService.CurrentConstellation.CurrentHit += hit;
            G.ProfileService.CurrentConstellation.TotalHit += hit;
            _currentHitCount = G.ProfileService.CurrentConstellation.CurrentHit;

            // At most one star per call: with a threshold of 20 and 35 counted hits, the local
            // count drops to 15, one star unlocks, and the remaining 15 count toward the next
            // star.
            if (!_isUnlockingLastStar && _currentHitCount >= _totalHpToUnlock)
            {
                _currentHitCount -= _totalHpToUnlock;
                unlockNextStar();
            }
        }

        /// <summary>
        /// Jumps straight to the final star without checking the hit threshold, and flags the
        /// OnUnlockStar call as the last star.
        /// </summary>
        public void ActiveLastStar()
        {
            var currentConstellation = G.ProfileService.CurrentConstellation;
            currentConstellation.CurrentIndex = _currentConstellation.ListStars.Count - 1;
            _currentConstellation.SetUnlock(currentConstellation.CurrentIndex);

            if (OnUnlockStar != null)
            {
                var starPos = _currentConstellation.ListStars[currentConstellation.CurrentIndex].transform.position;
                OnUnlockStar.Invoke(starPos, true);
            }
            
            // The tracked coin amount is 10 per star, so a seven-star constellation reports 70.
            var parameter = new Dictionary<string, object>
            {
                {TrackingManager.ParameterName.CONTENT_ID, $"{currentConstellation.Id}_{currentConstellation.Name}"},
                {"coins_amount", 10 * _currentConstellation.ListStars.Count}
            };
            TrackingManager.TrackEvent(TrackingManager.EventType.constellation_unlock, parameter);
        }

        public void HideConstellation()
        {
            unlockNextConstellation();
        }

        public void Blink()
        {
            _currentConstellation.Blink();
        }

        /// <summary>
        /// Advances the saved profile to the next constellation id with no star unlocked (index
        /// -1), carries over the leftover hits, saves, then rebuilds the visible prefab from the
        /// new profile.
        /// </summary>
        private void unlockNextConstellation()
        {
            var currentConstellation = G.ProfileService.CurrentConstellation;
            // Id >= 11 => player have completed constellation play
            if (currentConstellation.Id >= 11)
            {
                return;
            }
            
            // The cast binds before the addition, so Name is the ConstellationType name of Id + 1:
            // for Id 3 it is the name of enum value 4, which matches the new Id.
            G.ProfileService.SetCurrentConstellation(new Profile.CurrentConstellation
            {
                CurrentHit = _currentHitCount,
                CurrentIndex = -1,
                Id = currentConstellation.Id + 1,
                Name = ((ConstellationType) currentConstellation.Id + 1).ToString()
            });

            G.ProfileService.Save();
            
            // Read again so the new id and index set above drive the prefab swap.
            currentConstellation = G.ProfileService.CurrentConstellation;
            setActiveConstellation(currentConstellation.Id, currentConstellation.CurrentIndex);
        }

        /// <summary>
        /// Moves the saved star index forward by one. Every star except the last gets a new profile
        /// entry with the spent hits removed, a refreshed threshold, its lit state and an
        /// OnUnlockStar call. The last star goes through unlockLastStar instead. Both paths report
        /// a star unlock worth 10 to TrackingManager.
        /// </summary>
        private void unlockNextStar()
        {
            var currentConstellation = G.ProfileService.CurrentConstellation;
            var curIndex = currentConstellation.CurrentIndex;
            var totalStars = _currentConstellation.ListStars.Count;
            
            // Already at the final index or beyond, so nothing is left to unlock. With 5 stars,
            // index 3 passes and becomes 4, the last one; index 4 returns here.
            if (curIndex > totalStars - 2) return;
            
            // unlock next star
            curIndex += 1;
            // The final star is left out here, so its unlock goes through the
            // constellation-completion event rather than OnUnlockStar.
            if (curIndex < totalStars - 1)
            {
                currentConstellation.CurrentIndex = curIndex;

                G.ProfileService.SetCurrentConstellation(new Profile.CurrentConstellation
                {
                    CurrentHit = _currentHitCount,
                    CurrentIndex = currentConstellation.CurrentIndex,
                    Id = currentConstellation.Id,
                    Name = currentConstellation.Name
                });
            
                _totalHpToUnlock = G.ProfileService.MaxHpToUnlock;
                
                _currentConstellation.SetUnlock(curIndex);

                if (OnUnlockStar != null)
                {
                    var starPos = _currentConstellation.ListStars[curIndex].transform.position;
                    OnUnlockStar.Invoke(starPos, false);
                }
            }
            else
            {
                // The spent hits leave the saved count here too, as SetCurrentConstellation does
                // above, so they don't carry into the next constellation.
                currentConstellation.CurrentHit = _currentHitCount;
                unlockLastStar();
            }
            // The tracked id ends with the 1-based number of the star just unlocked.
            var parameter = new Dictionary<string, object>
            {
                {TrackingManager.ParameterName.CONTENT_TYPE, "Star unlock"},
                {TrackingManager.ParameterName.CONTENT_ID, $"{currentConstellation.Id}_{currentConstellation.Name}_{(curIndex + 1)}"},
                {TrackingManager.ParameterName.VALUE_TO_SUM, 10}
            };
            
            TrackingManager.TrackEvent(TrackingManager.EventType.earn_credits, parameter);
        }

        /// <summary>
        /// Blocks further star unlocks and tells listeners that the constellation's hits are
        /// complete.
        /// </summary>
        private void unlockLastStar()
        {
            _isUnlockingLastStar = true;
            if (OnUnlockConstellation != null)
            {
                OnUnlockConstellation.Invoke();
            }
        }

        /// <summary>
        /// Reopens star unlocking and plays the reveal animation for _revealAnimTime seconds.
        /// </summary>
        public void ShowRevealEffect()
        {
            _isUnlockingLastStar = false;
            StartCoroutine(revealEffect(_revealAnimTime));
        }

        private IEnumerator revealEffect(float delay)
        {
            _revealEffect.gameObject.SetActive(true);
            var spineAnimation = _revealEffect.state.Data.SkeletonData.FindAnimation("animation");
            // Stretches the animation to last exactly delay seconds: a 1.5 s animation with a
            // delay of 3 gets a timeScale of 0.5.
            _revealEffect.timeScale = spineAnimation.Duration / delay;
            _revealEffect.state.SetAnimation(0, spineAnimation, false);
            yield return new WaitForSeconds(delay);
            _revealEffect.gameObject.SetActive(false);
        }

        /// <summary>
        /// Destroys any previous instance first, so only one constellation lives under this object.
        /// If id has no prefab or the prefab lacks a Constellation, _currentConstellation stays
        /// null.
        /// </summary>
        private void setActiveConstellation(int id, int starIndex)
        {
            if (_currentConstellation != null)
            {
                Destroy(_currentConstellation.gameObject);
                _currentConstellation = null;
            }

            var constellationObject = getConstellationObject(id);
            if (constellationObject)
            {
                constellationObject = Instantiate(constellationObject);
                transform.AddChildByObject(constellationObject);
                _currentConstellation = constellationObject.GetComponent<Constellation>();
                if (_currentConstellation)
                {
                    // starIndex is the saved CurrentIndex, so it is -1 for a freshly started
                    // constellation.
                    _currentConstellation.SetActive(starIndex);
                }
            }
        }

        /// <summary>
        /// Returns the prefab of the first entry whose ConstellationType value equals id, or null
        /// when the list is null or no entry matches.
        /// </summary>
        private GameObject getConstellationObject(int id)
        {
            if (_listConstellation != null)
            {
                var count = _listConstellation.Count;
                for (var i = 0; i < count; i++)
                {
                    if ((int) _listConstellation[i].ConstellationType == id)
                    {
                        return _listConstellation[i].ConstellationObject;
                    }
                }
            }

            return null;
        }
        
        public delegate void UnlockConstellationHandler();
        public delegate void UnlockStarHandler(Vector3 starPos, bool isLastStar);
    }
    
    /// <summary>
    /// Inspector pairing of a ConstellationType with its prefab, matched by enum value in
    /// getConstellationObject.
    /// </summary>
    [System.Serializable]
    public class ConstellationData
    {
        public ConstellationType ConstellationType;
        public GameObject ConstellationObject;
    }
}
