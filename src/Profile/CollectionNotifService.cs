/*
 * Tracks ball ids the player has not yet seen in the collection, stored as a JSON string list in
 * PlayerPrefs under new_ball_in_collection. Load or ReLoad has to run before the add, remove and
 * contains methods, which use the list without a null check; GetNumNewBall and TypeNewestBall
 * handle an unloaded list. Each change that alters the list is saved at once.
 */
using Data.Collection;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace Profile
{
    public class CollectionNotifService
    {
        /// <summary>
        /// Ordered list of new ball ids with no repeats, since AddNewBall skips ids already
        /// present.
        /// </summary>
        private List<string> _listNewBall;

        public void ReLoad()
        {
            load();
        }

        public void Load()
        {
            load();
        }

        public void Save()
        {
            save();
        }

        public int GetNumNewBall(int type = -1)
        {
            // Returns 0 before Load has run.
            if (_listNewBall == null)
            {
                return 0;
            }

            // -1 counts every id. Any other value counts only ids whose BallData type equals it;
            // an id with no BallData is skipped.
            if (type == -1)
            {
                return _listNewBall.Count;
            }
            else
            {
                int count = 0;
                for (int i = 0, maxCount = _listNewBall.Count; i < maxCount; i++)
                {
                    BallData data = G.DataService.FindBallDataById (_listNewBall[i]);
                    if (data != null)
                    {
                        if ((int)data.Type == type)
                        {
                            count++;
                        }
                    }
                }
                return count;
            }
        }

        public void AddNewBall(string id)
        {
            if (!IsContainBall(id))
            {
                // Saved immediately so the marker survives a restart.
                _listNewBall.Add(id);
                save();
            }            
        }

        /// <summary>
        /// Returns the largest ball type among new balls as an int, or -1 when there are none.
        /// Example: types 0, 2 and 1 give 2.
        /// </summary>
        public int TypeNewestBall()
        {
            if (GetNumNewBall(-1) > 0) {

                int type = (int)G.DataService.GetTypeByBallId (_listNewBall [0]);

                for (int i = 1; i < _listNewBall.Count; i++) {
                    int t = (int)G.DataService.GetTypeByBallId (_listNewBall [i]);
                    if (t > type) {
                        type = t;
                    }
                }

                return type;
            } else {
                return -1;
            }
        }

        public bool IsContainBall(string id)
        {
            return _listNewBall.Contains(id);
        }

        public void RemoveNewBall(string id)
        {
            var removed = _listNewBall.Remove(id);
            if (removed)
            {
                save();
            }            
        }

        private void load()
        {
            string userData = PlayerPrefs.GetString("new_ball_in_collection", string.Empty);

            // A missing or empty preference starts an empty list.
            if (string.IsNullOrEmpty(userData))
            {
                _listNewBall = new List<string>();
            }
            else
            {
                try
                {
                    _listNewBall = JsonConvert.DeserializeObject<List<string>>(userData);
                }
                catch (System.Exception)
                {
                    // Unreadable JSON falls back to an empty list instead of throwing.
                    _listNewBall = new List<string>();
                }                
            }
        }

        private void save()
        {
            string userData = string.Empty;
            try
            {
                userData = JsonConvert.SerializeObject(_listNewBall);
            }
            catch (System.Exception)
            {
                // If serialization fails, an empty string is stored, which load treats as no data.
                userData = string.Empty;
            }

            PlayerPrefs.SetString("new_ball_in_collection", userData);
            PlayerPrefs.Save();
        }
    }
}
