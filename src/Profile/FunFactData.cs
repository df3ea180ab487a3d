/*
 * Stored counters and flags behind the fun fact messages, covering bounces, cleared blocks, laser
 * use, round length, near losses and per-game outcomes. It is created empty or filled from a JSON
 * token; the token constructor reads each field by name and leaves any missing key at its default,
 * so saved data without newer fields still loads.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace Profile
{
	public class FunFactData
	{
		public int	TotalBounced;
		public int	TotalBlockCleared;
		public int	TotalLaserActivated;
		public int	TotalLaserClearedBlock;
		public int	LongestTurnInSecond;
		public int	AllBlockClearedOneShot;
		public int	AlmostReachedGround;
		public bool	GameEndWithoutBlockCleared;
		public bool	GameEndWithoutBoostCollected;
		public int	BouncestBallNumber;
		public int	BestShotClearedBlock;
		public int	ReachedLevelWithOneBall;
		public int  CoinCollectedLastGame;

        public FunFactData()
        {

        }

        /// <summary>
        /// Each key is looked up with SelectToken and cast only when present; a present value that
        /// cannot convert to int or bool makes the cast throw. Example: a token holding only
        /// TotalBounced 12 gives TotalBounced 12 and every other field zero or false.
        /// </summary>
        public FunFactData(JToken jToken)
		{
			JToken j;
			j = jToken.SelectToken ("TotalBounced");
			if (j != null) {
				TotalBounced = (int)j;
			}
			j = jToken.SelectToken ("TotalBlockCleared");
			if (j != null) {
				TotalBlockCleared = (int)j;
			}
			j = jToken.SelectToken ("TotalLaserActivated");
			if (j != null) {
				TotalLaserActivated = (int)j;
			}
			j = jToken.SelectToken ("TotalLaserClearedBlock");
			if (j != null) {
				TotalLaserClearedBlock = (int)j;
			}
			j = jToken.SelectToken ("LongestTurnInSecond");
			if (j != null) {
				LongestTurnInSecond = (int)j;
			}
			j = jToken.SelectToken ("AllBlockClearedOneShot");
			if (j != null) {
				AllBlockClearedOneShot = (int)j;
			}
			j = jToken.SelectToken ("AlmostReachedGround");
			if (j != null) {
				AlmostReachedGround = (int)j;
			}
			j = jToken.SelectToken ("GameEndWithoutBlockCleared");
			if (j != null) {
				GameEndWithoutBlockCleared = (bool)j;
			}
			j = jToken.SelectToken ("GameEndWithoutBoostCollected");
			if (j != null) {
				GameEndWithoutBoostCollected = (bool)j;
			}
			j = jToken.SelectToken ("BouncestBallNumber");
			if (j != null) {
				BouncestBallNumber = (int)j;
			}
			j = jToken.SelectToken ("BestShotClearedBlock");
			if (j != null) {
				BestShotClearedBlock = (int)j;
			}
			j = jToken.SelectToken ("ReachedLevelWithOneBall");
			if (j != null) {
				ReachedLevelWithOneBall = (int)j;
			}
            j = jToken.SelectToken("CoinCollectedLastGame");
            if (j != null)
            {
                CoinCollectedLastGame = (int)j;
            }
        }
	}
}
