/*
 * Holds the player's saved profile and rebuilds it from JSON. The public field names double as
 * JSON keys, so renaming a field stops older profiles from loading that value. FromJson lays each
 * key that is present over the defaults set by the constructor, so partial data still loads. Ball
 * entries, the constellation block and the fun-fact block are each parsed by their own JToken
 * constructors, and CurrentConstellation reads its fields the same way.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Data.Collection;
using Util;
using Newtonsoft.Json;
using Data.Achievement;

namespace Profile {
    public class ProfileData
    {
        public int Coin;
        public int BestLevel;
        public int LifeTimeLevel;
        public string CurrentBallId;
        public int TutorialStep;
        public List<Achievement.UserAchievement> ListUserAchievement;
        public CurrentConstellation CurrentConstellation;
        public List<UserBall> Balls;
        public FunFactData FunFact;

        /// <summary>
        /// Defaults for a brand-new profile. The tutorial starts at step 1, and the collections
        /// start empty rather than null, so callers can add to them at once.
        /// </summary>
        public ProfileData()
        {
            this.BestLevel = 0;
            this.Coin = 0;
            this.LifeTimeLevel = 0;
            this.TutorialStep = 1;
            this.CurrentConstellation = new CurrentConstellation();
            this.ListUserAchievement = new List<Achievement.UserAchievement>();
            this.Balls = new List<UserBall>();
            this.FunFact = new FunFactData();
        }

        /// <summary>
        /// Absent keys leave the constructor defaults in place, while a present value that cannot
        /// be cast makes the cast throw. Example: {"Coin":50} sets Coin to 50 and keeps BestLevel
        /// 0, TutorialStep 1 and the fallback CurrentBallId.
        /// </summary>
        public void FromJson(string json) {
            var obj = JObject.Parse(json);

            JToken coins = obj.SelectToken("Coin");
            if (coins != null) {
                this.Coin = (int)coins;
            }

            JToken bestLevel = obj.SelectToken("BestLevel");
            if(bestLevel != null) {
                this.BestLevel = (int)bestLevel;
            }

            JToken lifeTimeLevel = obj.SelectToken("LifeTimeLevel");
            if (lifeTimeLevel != null) {
                this.LifeTimeLevel = (int)lifeTimeLevel;
            }

            JToken tutorialStep = obj.SelectToken("TutorialStep");
            if (tutorialStep != null)
            {
                this.TutorialStep = (int)tutorialStep;
            }

            // Entries are appended to the list the constructor created. A sub-field missing from
            // an entry keeps whatever the UserAchievement initializer gives it.
            JArray arrAchievement = obj.SelectToken("ListUserAchievement") as JArray;
            if (arrAchievement != null) {
                foreach (JToken child in arrAchievement) {
                    Achievement.UserAchievement achievement = new Achievement.UserAchievement();
                    JToken currentUnit = child.SelectToken("CurrentUnit");
                    if (currentUnit != null) {
						achievement.CurrentUnit = (int)currentUnit;
					}

                    JToken id = child.SelectToken("Id");
                    if (id != null) {
						achievement.Id = (int)id;
					}

                    JToken name = child.SelectToken("Name");
                    if (name != null) {
						achievement.Name = (string) name;
					}

                    JToken unlockedIndex = child.SelectToken("UnlockedIndex");
                    if (unlockedIndex != null) {
						achievement.UnlockedIndex = (int)unlockedIndex;
					}
					this.ListUserAchievement.Add(achievement);
				}
            }

            // Each ball entry is parsed by UserBall's JToken constructor.
            JArray arrBall = obj.SelectToken("Balls") as JArray;
            if (arrBall != null) {
                foreach (var jToken in arrBall)
                {
                    this.Balls.Add(new UserBall(jToken));
                }
            }

            //CurrentConstellation
            JToken currentConstellation = obj.SelectToken("CurrentConstellation");
            if (currentConstellation != null) {
                this.CurrentConstellation = new CurrentConstellation(currentConstellation);
            }

            //FunFact
            JToken funFact = obj.SelectToken("FunFact");
            if (funFact != null) {
                this.FunFact = new FunFactData(funFact);
            }

            // A profile without CurrentBallId gets the same default id that AddDefaultBall uses.
            JToken currentBallId = obj.SelectToken("CurrentBallId");
            if (currentBallId != null) {
                this.CurrentBallId = (string) currentBallId;
            }
            else
            {
                this.CurrentBallId = "ball_lite_basic_1";
            }
        }

        /// <summary>
        /// Counts owned ball entries whose id maps to ballType through the global data service.
        /// Each entry counts once, whatever its BallCount.
        /// </summary>
        public int GetBallCountByType(BallType ballType)
        {
            if (this.Balls == null) return 0;

            int count = 0;
            for (int index = 0; index < this.Balls.Count; index++) {
                if (G.DataService.GetTypeByBallId(this.Balls[index].BallId) == ballType) {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Sets the current ball to the first list entry, which is the ball just added only when
        /// Balls was empty beforehand.
        /// </summary>
        public void AddDefaultBall()
        {
            this.Balls.Add(new UserBall() { BallId = "ball_lite_basic_1", BallCount = 1});
            CurrentBallId = Balls[0].BallId;
        }
    }


    /// <summary>
    /// Progress on the constellation in play, stored as part of the profile.
    /// </summary>
    public class CurrentConstellation
    {
        public int Id;
        public string Name;
        public int CurrentIndex;
        public int CurrentHit;
        public int TotalHit;

	    public CurrentConstellation(){
            Id = 0;
		    Name = Battle.Constellation.ConstellationType.ARIES.ToString();
		    // -1 means no star of the constellation reached yet; MaxHpToUnlock gives 2520 for it.
		    CurrentIndex = -1;
		    CurrentHit = 0;
            TotalHit = 0;
	    }

	    /// <summary>
	    /// Fields missing from jToken keep C# defaults (0 or null), not the parameterless
	    /// constructor's values. A token without CurrentIndex yields 0, not -1, and one without
	    /// Name leaves Name null.
	    /// </summary>
	    public CurrentConstellation(JToken jToken){
            JToken id = jToken.SelectToken("Id");
            if(id != null) Id = (int)id;

            JToken name = jToken.SelectToken("Name");
            if(name != null) Name = (string)name;

            JToken currentIndex = jToken.SelectToken("CurrentIndex");
            if(currentIndex != null) CurrentIndex = (int)currentIndex;

            JToken currentHit = jToken.SelectToken("CurrentHit");
            if(currentHit != null) CurrentHit = (int)currentHit;

            JToken totalHit = jToken.SelectToken("TotalHit");
            if(totalHit != null) TotalHit = (int)totalHit;
	    }
    }
}
