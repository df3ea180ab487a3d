/*
 * Owns the single in-memory ProfileData and is the way in for reading and changing coins, best
 * level, tutorial step, achievements, balls and constellation progress. Load must run first: it
 * builds the profile from the encrypted file at C.DataPaths.Profile, or creates and writes a
 * default one. Most mutators change memory only and rely on a later Save, while CollectBall and
 * SetCurrentBall write at once through the private save. Some flags live in PlayerPrefs instead,
 * and DeleteSaveFiles clears both stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data;
using Data.Collection;
using Data.Achievement;
using Profile.Achievement;
using Util;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using Firebase.Analytics;
using System.IO;
using UnityEngine;

namespace Profile
{
    // read from and modify the data
	public class ProfileService
	{
        #region public methods

	    private ProfileData _profileData;
	    /// <summary>
	    /// Blocks cleared by the current shot so far. AddBlockClearedOneShot adds to it, and
	    /// CheckBlockClearedOneShot compares it with the SHOOTING_STARS record and then zeroes it.
	    /// It is never saved.
	    /// </summary>
	    private int _blockClearedOneShot;

        #region general

	    public FunFactData FunFact
	    {
	        get { return this._profileData.FunFact; }
	    }

        public CurrentConstellation CurrentConstellation
        {
            get { return this._profileData.CurrentConstellation; }
            set { this._profileData.CurrentConstellation = value; }
        }

        public int LifeTimeLevel
	    {
	        get { return this._profileData.LifeTimeLevel; }
	        set { this._profileData.LifeTimeLevel = value; }
	    }

        public int NotClaimedAchievement
        {
            get
            {
                return this.getNotClaimedAchievement();
            }
        }

        /// <summary>
        /// Only the public Save sets this. Writes through the private save leave it as it was.
        /// </summary>
        public bool IsProfileChanged { get; private set; }

        /// <summary>
        /// Starts from fresh defaults before reading, so any field absent from the file keeps
        /// ProfileData's default.
        /// </summary>
        public void Load()
        {
            _profileData = new ProfileData();
            bool isFirst = false;

            // load data from platform specific data file or initialize a new one.
            // load Profile
            if (File.Exists(C.DataPaths.Profile))
            {
                isFirst = false;
                var profileJson = File.ReadAllText(C.DataPaths.Profile);
                // The file holds encrypted text, which parseProfile decrypts before parsing.
                parseProfile(profileJson);
            }
            else
            {
                isFirst = true;
                // A first run gets the default ball and is written to disk straight away, which
                // also sets IsProfileChanged.
                addDefaultBall();
                this.Save();
            }

            // Calls the global G.ProfileService, not necessarily this instance. The flag is a
            // PlayerPrefs entry keyed by the profile path, so it is set once until DeleteSaveFiles
            // removes that key.
            if (!G.ProfileService.IsSetNoBackupFlagInICloud(C.DataPaths.Profile))
            {
                G.ProfileService.SetNoBackupFlagInICloud(C.DataPaths.Profile);
            }

            // join_date is recorded only once. A new install stores the current time. A profile
            // already on disk when the key was missing gets a fixed earlier date, and the
            // analytics property marks which case applied.
            if(PlayerPrefs.GetString("join_date", "null") == "null")
            {
                string joinDate = DateTime.Now.ToString();
                if(!isFirst)
                {
                    joinDate = new DateTime(2017, 9, 2).ToString();
                }
                PlayerPrefs.SetString("join_date", joinDate);
                PlayerPrefs.Save();

                FirebaseAnalytics.SetUserProperty("new_user_from_15", isFirst ? "1" : "0");
            }
        }

        private void addDefaultBall()
        {
            this._profileData.AddDefaultBall();
        }

        private void parseProfile(string json)
        {
            json = EncryptionUtil.Decrypt(json);
            _profileData.FromJson(json);
        }

        /// <summary>
        /// Serializes the whole profile, encrypts the text and overwrites the file. File.CreateText
        /// truncates any existing content.
        /// </summary>
        private void save()
        {
            string json = JsonConvert.SerializeObject(this._profileData);
            json = EncryptionUtil.Encrypt(json);

            using (StreamWriter writer = File.CreateText(C.DataPaths.Profile))
            {
                writer.Write(json);
            }
        }

        public void Save()
        {
            IsProfileChanged = true;
            this.save();
        }

        /// <summary>
        /// Compares counts only. Because CollectBall keeps one entry per id, the counts match once
        /// as many distinct balls are owned as the catalogue lists.
        /// </summary>
        public bool IsCollectAllBalls()
        {
            return this._profileData.Balls.Count == G.DataCenter.Balls.Count;
        }

        #endregion

        #region Tutorial

	    public int TutorialCurrentStep()
	    {
            return this._profileData.TutorialStep;
	    }

	    /// <summary>
	    /// Changes memory only. The step is persisted by the next Save.
	    /// </summary>
	    public void SaveTutorialCurrentStep(int step)
	    {
	        _profileData.TutorialStep = step;
	    }

        /// <summary>
        /// Kept in PlayerPrefs apart from the profile's TutorialStep. It reads as true until
        /// PassTutorial stores 0.
        /// </summary>
        public bool NeedShowTutorial()
        {
            return PlayerPrefs.GetInt("need_show_tutorial", 1) == 1;
        }

        public void PassTutorial()
        {
            PlayerPrefs.SetInt("need_show_tutorial", 0);
            PlayerPrefs.Save();
        }

        #endregion

        #region Save to iCloud

        public bool IsSetNoBackupFlagInICloud(string fileName)
        {
            // A missing key reads as 0, so the flag counts as unset, and any stored value of 1 or
            // more counts as set.
            int iCloudFlag = PlayerPrefs.GetInt(fileName, 0);
            return iCloudFlag >= 1;
        }

        public void SetNoBackupFlagInICloud(string fileName)
        {
            PlayerPrefs.SetInt(fileName, 9999);
            PlayerPrefs.Save();
        }

        #endregion

        #region Coin

        // coin amount
        public int Coin
        {
            get { return this._profileData.Coin; }
		}

        /// <summary>
        /// Zero or negative amounts are ignored. An accepted amount is reported to the statistics
        /// center before it is added.
        /// </summary>
        public void AddCoin(int coins)
        {
            if (coins <= 0) return;

            G.StatisticsCenter.GetCoins(coins);
            this._profileData.Coin += coins;
		}

        /// <summary>
        /// Clamps at zero: with 30 coins, SubCoin(50) leaves 0. The full requested amount is still
        /// reported to the statistics center.
        /// </summary>
        public void SubCoin(int coins)
        {
            G.StatisticsCenter.UseCoins(coins);
            this._profileData.Coin = coins >= this._profileData.Coin ? 0 : this._profileData.Coin - coins;
        }

		// convert number to coin text
        public string CoinText()
        {
            // N0 adds group separators and no decimals using the current culture, so 12345 becomes
            // 12,345 under an English culture.
            return this.Coin.ToString("N0");
        }

        #endregion

        #region BestLevel

        // best scored level
        public int BestLevel
        {
            get { return this._profileData.BestLevel; }
        }

		// if new bestlevel
        public bool SetBestLevel(int level)
        {
            if (level > this._profileData.BestLevel)
            {
                this._profileData.BestLevel = level;
                GameServiceManager.SendScore(level);

                var eventParams = new Dictionary<string, object>();
                eventParams[TrackingManager.ParameterName.LEVEL] = level;
                eventParams[TrackingManager.ParameterName.CONTENT_TYPE] = TrackingManager.GetLevelGroup(level);
                TrackingManager.TrackEvent(TrackingManager.EventType.highscore, eventParams, null);
                return true;
            }
            return false;
        }

        #endregion

        #region Achievement

        public void AddAchievementUnit(AchievementID id, int addUnit = 1)
        {
            addAchievementUnit(id, addUnit);
        }

        /// <summary>
        /// Linear search by numeric id, where the first match gets addUnit added. An unknown id
        /// gets a new entry holding addUnit, with UnlockedIndex -1 meaning no tier claimed yet.
        /// </summary>
        private void addAchievementUnit(AchievementID id, int addUnit)
        {
            int intId = (int)id;
            int achievementLength = _profileData.ListUserAchievement.Count;
            for (int index = 0; index < achievementLength; index++)
            {
                if (_profileData.ListUserAchievement[index].Id == intId)
                {
                    _profileData.ListUserAchievement[index].CurrentUnit += addUnit;
                    return;
                }
            }
            _profileData.ListUserAchievement.Add(new UserAchievement() { Id = intId, CurrentUnit = addUnit, Name = id.ToString(), UnlockedIndex = -1 });
        }

        /// <summary>
        /// Uses the same lookup but overwrites the count, so SetAchievementUnit(id, 7) leaves
        /// CurrentUnit at 7 whatever it was before.
        /// </summary>
        public void SetAchievementUnit(AchievementID id, int setUnit)
        {
            int intId = (int)id;
            int achievementLength = _profileData.ListUserAchievement.Count;
            for (int index = 0; index < achievementLength; index++)
            {
                if (_profileData.ListUserAchievement[index].Id == intId)
                {
                    _profileData.ListUserAchievement[index].CurrentUnit = setUnit;
                    return;
                }
            }
            _profileData.ListUserAchievement.Add(new UserAchievement() { Id = intId, CurrentUnit = setUnit, Name = id.ToString(), UnlockedIndex = -1 });
        }

        /// <summary>
        /// Returns 0 for an achievement never recorded, so callers need not create it first.
        /// </summary>
        public int GetAchievementUnit(AchievementID id)
        {
            int intId = (int)id;
            int achievementLength = _profileData.ListUserAchievement.Count;
            for (int index = 0; index < achievementLength; index++)
            {
                if (_profileData.ListUserAchievement[index].Id == intId)
                {
                    return _profileData.ListUserAchievement[index].CurrentUnit;
                }
            }
            return 0;
        }

        public int GetAchievementUnlockedIndex(AchievementID id)
        {
            return getCurrentAchievementIndexUnlocked((int)id);
        }

        private void resetBlockClearedOneShot()
        {
            this._blockClearedOneShot = 0;
        }

        /// <summary>
        /// Keeps the best single-shot block count in SHOOTING_STARS. Example: with a record of 5, a
        /// shot of 7 stores 7 and saves, while a shot of 3 keeps 5. A tie also rewrites and saves.
        /// The counter resets either way, so call this once when each shot ends.
        /// </summary>
        public void CheckBlockClearedOneShot()
        {
            if (this._blockClearedOneShot >= G.ProfileService.GetAchievementUnit(AchievementID.SHOOTING_STARS))
            {
                G.ProfileService.SetAchievementUnit(AchievementID.SHOOTING_STARS, this._blockClearedOneShot);
                G.ProfileService.Save();
            }

            resetBlockClearedOneShot();
        }

        public void AddBlockClearedOneShot(int block)
        {
            this._blockClearedOneShot += block;
        }

        /// <summary>
        /// Claims one tier per call, and only for an entry whose id and UnlockedIndex both match
        /// the arguments. Example: with UnlockedIndex -1, claiming with -1 adds tier 0's
        /// CoinsReward and sets UnlockedIndex to 0, and repeating the same call then matches
        /// nothing. Coins are added directly rather than through AddCoin, and nothing is saved
        /// here.
        /// </summary>
        public void ClaimAchievementReward(int achievementId, int unlockedIndex)
        {
            int achievementLength = this._profileData.ListUserAchievement.Count;
            for (int index = 0; index < achievementLength; index++)
            {
                if (this._profileData.ListUserAchievement[index].Id == achievementId &&
                    unlockedIndex == this._profileData.ListUserAchievement[index].UnlockedIndex)
                {
                    int nextIndex = unlockedIndex + 1;
                    // Requires tier nextIndex to exist in the data center's list for this
                    // achievement.
                    int coinReward = G.DataCenter.ListAchievementData[achievementId].ListSubAchievement[nextIndex].CoinsReward;

                    if (this._profileData.ListUserAchievement[index].UnlockedIndex < nextIndex)
                    {
                        this._profileData.ListUserAchievement[index].UnlockedIndex = nextIndex;
                        this._profileData.Coin += coinReward;

                        Dictionary<string, object> eventParams = new Dictionary<string, object>();
                        AchievementID achievement = (AchievementID)achievementId;
                        eventParams[TrackingManager.ParameterName.CONTENT_TYPE] = "Achievement";
                        eventParams[TrackingManager.ParameterName.CONTENT_ID] = string.Format("{0}_{1}", achievement.ToString(), unlockedIndex);
                        eventParams[TrackingManager.ParameterName.VALUE_TO_SUM] = coinReward;
                        
                        TrackingManager.TrackEvent(TrackingManager.EventType.earn_credits, eventParams, null);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Returns -1 for an unknown id, the same value new entries start with.
        /// </summary>
        private int getCurrentAchievementIndexUnlocked(int id)
        {
            int achievementLength = this._profileData.ListUserAchievement.Count;
            for (int index = 0; index < achievementLength; index++)
            {
                if (id == this._profileData.ListUserAchievement[index].Id)
                {
                    return this._profileData.ListUserAchievement[index].UnlockedIndex;
                }
            }
            return -1;
        }

        private int getCurrentAchievementUnit(int id)
        {
            int achievementLength = this._profileData.ListUserAchievement.Count;
            for (int index = 0; index < achievementLength; index++)
            {
                if (id == this._profileData.ListUserAchievement[index].Id)
                {
                    return this._profileData.ListUserAchievement[index].CurrentUnit;
                }
            }
            return 0;
        }

		/// <summary>
		/// Counts achievements whose next tier exists and whose CurrentUnit has reached that tier's
		/// EstUnit, at most once per achievement. Example: with three tiers, UnlockedIndex 0 checks
		/// tier 1, while UnlockedIndex 2 is the last tier and is skipped.
		/// </summary>
		private int getNotClaimedAchievement()
        {
            int count = 0;
            var achievementData = G.DataCenter.ListAchievementData;
            foreach (var achievement in this._profileData.ListUserAchievement)
            {
                int index = achievement.UnlockedIndex;
                int currentUnit = achievement.CurrentUnit;
                int id = achievement.Id;
                if (index < achievementData[id].ListSubAchievement.Count - 1)
                {
                    if (achievementData[id].ListSubAchievement[index + 1].EstUnit <= currentUnit)
                    {
                        count++;
                    }
                }
            }

            return count;
        }


        #endregion

        #region Balls

        /// <summary>
        /// Owning a ball again raises its BallCount instead of adding a duplicate entry. Both paths
        /// write the file at once without setting IsProfileChanged.
        /// </summary>
        public void CollectBall(string ballId)
        {
			int ballsLength = this._profileData.Balls.Count;
            for (int i = 0; i < ballsLength; i ++)
            {
                var ball = this._profileData.Balls[i];
				if (ball.BallId == ballId)
                {
					ball.BallCount ++;
                    this.save();
					return;
                }
            }
            this._profileData.Balls.Add(new UserBall() { BallId = ballId, BallCount = 1 });
            this.save();
        }

        public void SetCurrentBall(string ballId)
        {
            if (this._profileData.CurrentBallId != ballId)
			{
                this._profileData.CurrentBallId = ballId;
				this.save();
			}
        }
		
		//Return the current ball data
        public BallData CurrentBallData()
        {
            return G.DataService.FindBallDataById(this._profileData.CurrentBallId);
        }

        public bool IsBallCollected(string ballId)
        {
            int ballsLength = this._profileData.Balls.Count;
            for (int index = 0; index < ballsLength; index++)
            {
                if (this._profileData.Balls[index].BallId == ballId)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsCurrentBall(string ballId)
        {
            return this._profileData.CurrentBallId == ballId;
        }

        #endregion

        #region Constellation

        /// <summary>
        /// Replaces the object by reference and, like the property setter, is not persisted until
        /// Save.
        /// </summary>
        public void SetCurrentConstellation(CurrentConstellation currentConstellation)
        {
            this._profileData.CurrentConstellation = currentConstellation;
        }

        public int MaxHpToUnlock
        {
            get
            {
                // Grows 820 per constellation step from a base of 1700: index -1 gives 2520, index
                // 0 gives 3340.
                return (this._profileData.CurrentConstellation.CurrentIndex + 2) * C.ConstellationDeltaHp + C.ConstellationBaseHp;
            }
        }

        #endregion

        #region Get data methods

        public IList<BallData> GetAllBalls()
        {
            return G.DataCenter.Balls;
        }

        // number of balls that match the ball type
        public int GetBallCountByType(BallType ballType)
        {
            return this._profileData.GetBallCountByType(ballType);
        }

        /// <summary>
        /// Plain JSON of the in-memory profile, without the encryption that save applies.
        /// </summary>
        public string GetProfileJson()
        {
            return JsonConvert.SerializeObject(this._profileData);
        }

        #endregion

        #region Save Game

        /// <summary>
        /// Swaps in another profile in memory. It reaches disk only with the next write.
        /// </summary>
        public void UpdateProfile(ProfileData profile)
        {
            this._profileData = profile;
        }

        /// <summary>
        /// Removes the save files and the related PlayerPrefs keys, including the no-backup flags
        /// keyed by file path, so the next Load runs as a first run and sets them again.
        /// File.Delete ignores missing files. need_show_tutorial and join_date are kept.
        /// </summary>
        public void DeleteSaveFiles()
        {
            File.Delete(C.DataPaths.GachaSession);
            File.Delete(C.DataPaths.MatchSession);
            File.Delete(C.DataPaths.Profile);
            File.Delete(C.DataPaths.CloudProfile);
            PlayerPrefs.DeleteKey("new_ball_in_collection");
            PlayerPrefs.DeleteKey("game_match_collected_coins");
            PlayerPrefs.DeleteKey("game_match_duration");
            PlayerPrefs.DeleteKey("last_time_show_notif");
            PlayerPrefs.DeleteKey("last_time_show_rating");
            PlayerPrefs.DeleteKey("need_show_push_notif");
            PlayerPrefs.DeleteKey("need_show_rating");
            PlayerPrefs.DeleteKey("need_logout_fb");
            PlayerPrefs.DeleteKey("total_game_played");
            PlayerPrefs.DeleteKey(C.DataPaths.Profile);
            PlayerPrefs.DeleteKey(C.DataPaths.GachaSession);
            PlayerPrefs.DeleteKey(C.DataPaths.MatchSession);
            PlayerPrefs.DeleteKey(C.DataPaths.IAPItem);
            PlayerPrefs.DeleteKey(C.DataPaths.GameItem);
            PlayerPrefs.Save();
        }

        #endregion

        #endregion
    }
}
