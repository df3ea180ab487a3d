/*
 * Holds the game's fixed values in one static class: tuning numbers, display strings, scene names,
 * Resources paths, save-file paths and PlayerPrefs keys, grouped into nested static classes. Other
 * code reads them by name. DataCenter.LoadAllData passes ResPaths to Resources.LoadAsync,
 * DataService.GetDataForLevel wraps level numbers with LoopOverLevels, and AskPermission takes its
 * scene name, labels and a PlayerPrefs key from here. Most members are const, so their values are
 * compiled into the code that reads them. The string arrays and the DataPaths entries are static
 * fields instead, set when their type initializes.
 */
using UnityEngine;

namespace Data
{
    public static class C
    {
        public const int ConstellationDeltaHp = 820;

        public const int ConstellationBaseHp = 1700;

        /// <summary>
        /// Level numbers wrap after this many. DataService.GetDataForLevel turns level n into (n -
        /// 1) % 300, so level 301 reads the same data as level 1 and level 300 reads index 299. For
        /// every level to resolve, the Levels asset's ranges need to cover indexes 0 to 299 with no
        /// gaps.
        /// </summary>
        public const int LoopOverLevels = 300;

        // One More Chance
        public const int OneMoreChanceBaseCoin = 40;
        public const float OneMoreChanceMultiplier = 0.6f;

        public const float HoldToPlayTime = 0.5f;
        public const long RepeatShowRatingInSeconds = 86400L; // 1 day in seconds

        // sync profile pic
        public const long RepeatFetchProfilePic = 259200L; // 3 day in seconds

        public const float TransitionAnimationTime = 0.4f;
        public const float MaxSoundFxVolume = 0.5f;
        public const float MaxSoundBgVolume = 0.5f;

        public const int GachaTryCost = 100;
        public const int BallCost = 200;
        public const int CoinUnlockStar = 10;

        // purchase
        public const float PurchaseCoinTimeOut = 20f;

        /// <summary>
        /// The three message pools hold four morning, four evening and two weekend lines. Code that
        /// picks an entry from one of them has to stay within that array's own length, since the
        /// counts differ.
        /// </summary>
        public static string[] ListStrMorning =
        {
            "A new dawn has come; new balls are waiting for you to discover.",
            "Hello, This is E from Ball-E Lite, our ball waits for your arrival.",
            "Be ready to break some blocks and unlock your ball collection.",
            "New frontier awaits, gear up some balls and unlock more in your collection.",
        };

        public static string[] ListStrEvening =
        {
            "Seeing planets from above is cool, but it will be more when those planets are in your palm and create it by yourself.",
            "It is time to release some stress, let's try shooting and breaking blocks with Ball-E Lite.",
            "Let's call it a day and live our own lives and break some blocks.",
            "Those balls are not being unlocked by themselves, but they need a hero to help them out.",
        };

        public static string[] ListStrWeekend =
        {
            "Immerse yourself with your own collection. A never-ending journey with countless balls in your phone.",
            "Practicing similarity and transformation can help you aiming better. Try it out with Ball-E Lite to see how good you are.",
        };

        /// <summary>
        /// Twelve descriptions in zodiac order, from index 0 for Aries to index 11 for Pisces, so
        /// any lookup by constellation position depends on that order. Embedded \n characters split
        /// an entry into paragraphs, and \" gives a literal quote mark inside the text.
        /// </summary>
        public static string[] ListConstellationDesscription =
        {
            "While it is ranked 39th in size among the 88 modern-day constellations, it is not very luminous and has only three stars that could be called \"bright.\"\nAries is not always represent the ram to every culture. In China, people see it as twin inspectors, and it's a porpoise in the Marshall Islands.",
            "It is one of the largest constellation in the sky and its brightest star, the red giant Aldebaran, is over 500 times as luminous as the sun.\nCave paintings suggest that stone age man recognized Taurus as a bull over 10,000 years ago.",
            "Gemini is Latin for twins. The two large stars which represent the heads of the twins are named after the Greek mythological characters Pollux and Castor. They were viewed as protectors of sailors by ancient seafarers.\nIn Chinese philosophy, the two are stellar representations of nature's opposites Yin and Yang.",
            "Cancer is one of the dimmest constellations since most of the stars make it up are quite faint. Altarf is the brightest star and is over 500 times more luminous than the sun.\nCancer is based on a 3,000 year old Babylonian constellation which was named \"The Crayfish\".",
            "Regulus, the brightest star of Leo constellation, has surface temperatures more than twice of the sun.\nLeo is one of the oldest recognized constellations, it was perceived as a lion by ancient civilizations as far back as 6,000 years ago.",
            "The constellation of Virgo is highly populated with galaxies, there are several galaxy clusters located within its boundaries, each of which is home to hundreds or even thousands of galaxies. The famous and spectacular Sombrero Galaxy, one of the brightest known galaxies and visible through an amateur telescope or binoculars, is located here.",
            "Libra has been recognized as a constellation for at least 4,000 years.\nLibra is one of the few ancient constellations which represents an inanimate object.\nThe Gliese 581 system is located within the boundaries of the constellation, it consists of a red dwarf star orbited by at least four planets.",
            "At the heart of Scorpius is Antares, one of the brightest stars in the night sky.\nAntares along with many of the other bright stars in the constellation belongs to a group known as the Scorpius-Centaurus Association.",
            "A super massive black hole that exists in the center of our galaxy might locate within the Sagittarius constellation.\nIt is said that one of the most luminous stars of our galaxy exists within the constellation, but its light is shrouded by cosmic dust.",
            "The region of the sky in which Capricornus is located is known as the 'Sea' since it is mostly inhabited by other 'watery' constellations such as Pisces and Aquarius.",
            "Aquarius is the 10th largest constellation. Lying in the same area of the sky with Capricorn, Aquarius \"surrounded\" by a number of other constellations with names associated with water; Pisces (the fish), Eridanus (the river), Cetus (the whale), and more.\nThe famous supergiant star Sadalsuud (Beta Aquarii) is a part of Aquarius.",
            "The brightest star of Pisces is Eta Piscium, also known as Alpherg or Kullat Nunu, is a bright giant star that is 294 light-years from Earth and has is 316 times as luminous as the sun.",
        };

        /// <summary>
        /// Keys are matched as exact strings, so a lookup only succeeds when the text agrees in
        /// every character, including case and the _android suffix on the ad-unit and update keys.
        /// </summary>
        public static class FirebaseRemoteKey
        {
            public const string Control = "Control";
            public const string VFX = "VFX";
            public const string Control_VFX = "Control_VFX";
            public const string BannerId = "admob_banner_id_android";
            public const string InterstitialId = "admob_interstitial_id_android";
            public const string RewardId = "admob_reward_id_android";
            public const string UpdateUrl = "update_url_android";
        }

        /// <summary>
        /// Paths are relative to a Resources folder and written without file extensions, as
        /// Resources.LoadAsync expects. DataCenter.LoadAllData loads LevelsDataPath as an SLevel,
        /// AchievementDataPath as a ListAchievementData and the five ball paths as BallCollection
        /// assets. A path with no asset behind it makes the request finish with a null asset.
        /// </summary>
        public static class ResPaths
        {
            public const string LevelsDataPath = "Levels";
            public const string ShopDataPath = "ShopData/ShopItemData";
            public const string AchievementDataPath = "AchievementData/AchievementData";

            public const string CommonBallDataPath =
                "BallCollectionData/CommonBallCollection";

            public const string RareBallDataPath =
                "BallCollectionData/RareBallCollection";

            public const string EpicBallDataPath =
                "BallCollectionData/EpicBallCollection";

            public const string LegendBallDataPath =
                "BallCollectionData/LegendBallCollection";

            /// <summary>
            /// This is the only collection that DataCenter copies into its Balls list, so it alone
            /// decides which ids DataService.FindBallDataById can find.
            /// </summary>
            public const string LiteBallDataPath =
                "BallCollectionData/LiteBallCollection";
        }

        // IOS links
        public const string IOS_APP_ID = "YOUR_IOS_APP_ID";
        public const string IOS_RATING_LINK = "itms-apps://itunes.apple.com/app/id";
        public const string IOS_REVIEW_ACTION = "?action=write-review";

        /// <summary>
        /// Scene names used as keys by the scene controllers; for example, AskPermission.SceneName
        /// returns AskPermission from here. A value can differ from its member name, as Home holds
        /// "MainUI", so look entries up by member.
        /// </summary>
        public static class Scenes
        {
            public const string Home = "MainUI";
            public const string Gameplay = "Gameplay";
            public const string Gameplay2 = "Gameplay2";
            public const string Loading = "Loading";
            public const string GameOver = "GameOver";
            public const string OneMoreChance = "OneMoreChance";
            public const string YesNoDialog = "YesNoDialog";
            public const string HowToPlay = "HowToPlay";

            public const string Achievement = "Achievement";
            public const string Shop = "Shop";
            public const string Collection = "Collection";
            public const string Rating = "Rating";
            public const string AskPermission = "AskPermission";
            public const string LoginFacebook = "LoginFacebook";
            public const string AccountConflict = "AccountConflict";
            public const string Feedback = "Feedback";
            public const string OutOfCoin = "OutOfCoin";
            public const string ReceiveCoin = "ReceiveCoin";
            public const string FirstGift = "FirstGift";
            public const string CollectBall = "CollectBall";
            public const string NoVideo = "NoVideo";
            public const string CollectedAllBalls = "CollectedAllBalls";
        }

        /// <summary>
        /// User-facing strings. Several use literal \n line breaks for layout. Numbers written
        /// inside a text, such as the row counts, the coin price or the 40-character feedback
        /// minimum, are part of the literal, so changing the matching game values leaves these
        /// texts as they are.
        /// </summary>
        public static class Texts
        {
            public const string HoldToAnim = "TAP TO START";
            public const string HoldToResume = "TAP TO RESUME";
            public const string WarningLostData = "Your current game will be cleared, all items will not be saved";
            /// <summary>
            /// Both parts are constants, so the + is resolved at compile time and the result still
            /// qualifies as a const.
            /// </summary>
            public const string WarningLostSaveGame = "Choosing new ball will delete your current save game. " +
                "Do you wish to continue?";

            public const string ARE_YOU_SURE = "ARE YOU SURE?";
            public const string PressBackAgainToExit = "Press back again to exit.";
            public const string CLOSE = "CLOSE";
            public const string NOT_NOW = "NOT NOW";
            public const string ALLOW = "ALLOW";

            // one more chance
            public const string OMC_TITLE = "A LITTLE HELP!";
            /// <summary>
            /// The text names two row counts, 4 for a video and 3 for coins, and OMC_CLEAN_BTN
            /// repeats the 3. All three must be edited by hand to stay consistent.
            /// </summary>
            public const string OMC_CONTENT = "Watch a video to clean up 4 rows\nor\nUse coins to clean up 3!";
            public const string OMC_CLEAN_BTN = "CLEAN 3 ROWS";

            // ask permission
            public const string ASK_PERM_TITLE = "ALLOW US TO INFORM YOU";
            public const string ASK_PERM_CONTENT = "Ball-E Lite will only notify you of content that's interesting and relevent to YOU.";

            // ball collection
            public const string CONGRATULATIONS = "CONGRATULATIONS!";
            public const string COLLECT = "COLLECT";
            public const string COLLECT_ALL_BALL_CONTENT = "You’ve collected all balls.\nMore coming soon.";

            //feedback
            public const string FEEDBACK_TITLE = "FEEDBACK";
            public const string THANK_YOU = "THANK YOU";
            public const string FOR_FEEDBACK = "FOR\nYOUR FEEDBACK";
            public const string EMAIL_PLACEHOLDER = "Your email...";
            public const string FEEDBACK_PLACEHOLDER = "Your feedback should be at least 40 characters...";
            public const string SEND = "SEND";

            // first gift
            public const string FIRST_GIFT_TITLE = "GREAT GAME!";
            public const string FIRST_GIFT_CONTENT = "Hey, that was an amazing start!\nHere is a little gift, have fun :)";

            //how to play
            public const string TUTORIALS = "TUTORIALS";
            public const string HOW_TO_PLAY = "HOW TO PLAY";
            public const string ITEM = "ITEM";
            public const string CREDIT = "Coin";
            public const string BALL = "Ball";
            public const string LASER = "Laser";
            public const string REDIRECTOR = "Redirector";

            // collection
            public const string COLLECTION = "COLLECTION";
            public const string COLLECTION_INFO = "All unlocked balls can be found in Collection. " +
                                                  "Instantly start your game after selecting one.";
            // no video
            public const string NO_VIDEO = "NO VIDEO";
            public const string NO_VIDEO_CONTENT = "There is no video available at the moment.\nPlease check back later.";
            public const string OK = "OK";

            // OutOfCoin
            public const string OUT_OF_COIN_TITLE = "NOT ENOUGH COINS!";
            public const string OUT_OF_COIN_CONTENT = "Buy 480 COINS for $1.99\nor\nWatch a video for lesser amount.";
            public const string WATCH = "WATCH";
            public const string BUY_NOW = "BUY NOW";

            // rate
            public const string RATE_TITLE = "PLEASE RATE";
            public const string RATE_CONTENT = "How much do you\nenjoy Ball-E Lite?";
            public const string RATE_HAPPY = "WE ARE SO HAPPY!";
            public const string RATE_ON_STORE = "Please rate us on store!";

            // Interface
            public const string YOUR_LEVEL = "YOUR LEVEL";
            public const string SHOP = "SHOP";

            // tutorial 
            public const string MOVE_LEFT_RIGHT = "MOVE LEFT TO RIGHT TO AIM";
            public const string RELEASE_SHOOT = "RELEASE TO SHOOT";
            public const string SLIDE_DOWN = "SLIDE DOWN TO AIM";

            // Dialog
            public const string PAUSED = "PAUSED";

            public const string DATA_CONFLICT = "DATA CONFLICT";
            public const string DATA_CONFLICT_CONTENT = "Cloud data does not match with the local data.";
            public const string DATA_CONFLICT_DESCRIPTION = "Choose local data will overwrite cloud data.";
            public const string LOCAL_DATA = "LOCAL DATA";
            public const string CLOUD_DATA = "CLOUD DATA";
        }

        // fan fact
        public static class FunFactFormat
        {
            /// <summary>
            /// Equals the number of format strings in this class, 13, counted one by one. It is a
            /// separate literal, so it does not change when a format is added or removed.
            /// </summary>
            public const int TotalFunFact = 13;
            /// <summary>
            /// Each {0} is a composite-format placeholder. GAME_END_WITHOUT_BLOCK_CLEARED and
            /// GAME_END_WITHOUT_BOOSTER_COLLECTED have no placeholder, so string.Format drops any
            /// argument passed with them.
            /// </summary>
            public const string TOTAL_BALL_BOUNCED_TIME = "All balls bounced {0} times in total.";
            public const string TOTAL_BLOCK_CLEARED = "Total {0} blocks were cleared.";
            public const string LASER_BEAM_ACTIVATED = "Laser beams were activated {0} times.";
            public const string LASER_BEAM_CLEARED_BLOCK = "Laser beam cleared {0} blocks in total.";
            public const string LONGEST_ROUND_SECONDS = "The longest round took {0} seconds.";
            public const string ALL_BLOCK_CLEARED_ONE_SHOT = "All blocks were cleared from the board {0} time";
            public const string BLOCK_ALMOST_REACH_GROUND = "The blocks almost reached the ground {0} times.";
            public const string GAME_END_WITHOUT_BLOCK_CLEARED = "Game ends without any block cleared.";
            public const string GAME_END_WITHOUT_BOOSTER_COLLECTED = "Game end without any booster collected.";
            public const string BEST_BOUNCEST_BALL = "The bounciest ball bounced {0} times before hitting the ground.";
            public const string BEST_SHOT_CLEARED_BLOCK = "The most effective shot cleared {0} blocks.";
            public const string REACHED_LEVEL_WITH_ONE_BALL = "You reached level {0} with only one ball.";
            public const string COIN_COLLECTED_LASTGAME = "{0} coins collected during last game.";
        }

        public static class MessageText
        {
            public const string BUTTON_OK_TEXT = "Ok";
            public const string SUCCESS_TEXT = "Success";
            public const string FAILED_AND_TRY_AGAIN_TEXT = "Failed. Please try again!";
            public const string AD_NOT_AVAILABLE_TEXT = "Ad is not available at this time.\nPlease check your connection and try again!";
            public const string ADVERTISING_TITLE = "Advertising";
            public const string SHOP_TITLE = "Shop";
            public const string IAP_NOT_AVAILABLE_TEXT = "Shop is not available at this time.\nPlease check your connection and try again!";
            /// <summary>
            /// Both texts take one {0}: the ball name or the coin amount.
            /// </summary>
            public const string COLLECTED_BALL = "You've collected {0}";
            public const string COLLECTED_COINS = "You've received {0} coins!";
            /// <summary>
            /// Starts with a space so that it reads correctly when appended directly after a name.
            /// </summary>
            public const string CONSTELLATION_SHINING = " is now shinning";
            /// <summary>
            /// Two placeholders inside Unity rich-text size tags. Formatting with 3 and 10 gives
            /// "&lt;size=50&gt;3&lt;/size&gt;/&lt;size=35&gt;10&lt;/size&gt;", so the current count
            /// is drawn larger than the target.
            /// </summary>
            public const string ACHIEVEMENT_PROCESS = "<size=50>{0}</size>/<size=35>{1}</size>";
        }

        /// <summary>
        /// Absolute file paths under Application.persistentDataPath, built once when this nested
        /// type initializes and fixed afterwards. The last three use fixed hexadecimal-looking
        /// names, so identify those files by member name. Renaming any path leaves files already
        /// saved at the old path unread.
        /// </summary>
        public static class DataPaths
        {
            public static readonly string Profile =
                Application.persistentDataPath + "/profile";

            public static readonly string GameData =
                Application.persistentDataPath + "/gamedata";

            public static readonly string MatchSession =
                Application.persistentDataPath + "/matchsessions";
			
            public static readonly string GachaSession =
                Application.persistentDataPath + "/gachasessions";

            public static readonly string GameItem =
                Application.persistentDataPath + "/98778f848c0ac4749e2bae1b332b6950620ef440";

            public static readonly string IAPItem =
                Application.persistentDataPath + "/828e2b286760e1316c6dcdf0c626bfc915ca929b";

            public static readonly string CloudProfile =
                Application.persistentDataPath + "/cc8d17bdac660ff7fe403bdc14d6a634f5e7296e";
        }

        /// <summary>
        /// Keys for UnityEngine.PlayerPrefs. Renaming one leaves values saved under the old key on
        /// existing installs unread. AskPermission.OkBtn writes NeedShowPushNotif as 1.
        /// </summary>
        public static class PlayerPrefsKey
        {
            public const string TutorialCurrentStep = "tutorial_current_step";
            public const string NeedShowTutorial = "need_show_tutorial";
            public const string EnableMusicBackground = "music_background";
            public const string EnableSoundEffect = "sound_effect";
            public const string LastTimeShowRating = "last_time_show_rating";
            public const string TotalGamePlayed = "total_game_played";
            public const string LastTimeShowNotif = "last_time_show_notif";
            public const string NeedShowPushNotif = "need_show_push_notif";
            public const string NeedShowRating = "need_show_rating";
            public const string NewBall = "new_ball_in_collection";
            public const string NeedLogoutFb = "need_logout_fb";

            // Match Session
            public const string MatchCollectedCoins = "game_match_collected_coins";
            public const string MatchDuration = "game_match_duration";

            // sync 
            public const string LastTimeFetchProfilePic = "last_time_fetch_profile_pic";

            // join date
            public const string JoinDate = "join_date";

            // control Option
            public const string ControlOption = "control_option";
        }

        /// <summary>
        /// The four weights add up to exactly 1.0 (0.52 + 0.305 + 0.155 + 0.02), so each can be
        /// read as a share of the whole. Changing one without adjusting the others breaks that
        /// total.
        /// </summary>
        public static class BallClassWeights
        {
            public const float Common = 0.52f;
            public const float Rare = 0.305f;
            public const float Epic = 0.155f;
            public const float Legend = 0.02f;
        }

        // sorting layers
        public const string SORTING_LAYER_STAR = "Star";
        public const string SORTING_LAYER_EFECT = "Effect";
        public const string SORTING_LAYER_CANVAS_DIALOG_EFFECT = "CanvasDialogEffect";

        // speed up use
        public const float MinSecondsToEnableFastForward = 6f;
        public const float MinSecondsToEnableMagnet = 8f;

        // Coin
        public const int CoinsReceiveWhenLogin = 150;

        /// <summary>
        /// Six distinct tab indexes, 0 to 5 with no gaps. Home is 1, not 0, so an index cannot be
        /// inferred from a tab's role.
        /// </summary>
        public static class MainUITabIndex
        {
            public const int Collection = 0;
            public const int Home = 1;
            public const int Shop = 2;
            public const int Gacha = 3;
            public const int Constellation = 4;
            public const int Achievement = 5;
        }
    }
}
