/*
 * Updates the fun fact statistics held by the profile service and picks one at random to show as a
 * sentence. Lifetime totals and records are written straight into G.ProfileService.FunFact, while
 * per-game and per-shot tallies build up in private fields until a matching Check or Set method
 * copies them in and resets them. Callers therefore pair each Add method with its Check or Set
 * call at the end of a shot or game. None of these methods saves the profile.
 */
using Battle.Statistics;
using UnityEngine;

namespace Profile
{
    public class FunFactService
    {
        /// <summary>
        /// Private running tallies for blocks and boosts in the current game, blocks in the current
        /// shot and coins in the current game; each is reset when copied into the profile.
        /// </summary>
        private int _blockClearedOneGame;
        private int _boostCollectedOneGame;
        private int _blockClearedOneShot;
        private int _coinCollectedLastGame;
        /// <summary>
        /// Holds the round start time until EndRoundTime turns it into the elapsed duration.
        /// </summary>
        private float _roundTime;

        public FunFactData FunFact
        {
            get
            {
                return G.ProfileService.FunFact;
            }
        }

        public void AddTotalLaserClearedBlock(int block)
        {
            G.ProfileService.FunFact.TotalLaserClearedBlock += block;
        }

        public string GetRandomFunFact()
        {
            // Draws an index with bounds 0 and FunFactFormat.TotalFunFact; an index outside 0 to
            // 12 hits the default case and ends up as the bounce fallback.
            int indexFact = Util.XRandom.Range(0, Data.C.FunFactFormat.TotalFunFact);
            string strFact = string.Empty;
            switch (indexFact)
            {
                case 0:
                    strFact = string.Format("All balls bounced {0} times in total.", G.ProfileService.FunFact.TotalBounced);
                    break;
                case 1:
                    strFact = string.Format("Total {0} blocks were cleared.", G.ProfileService.FunFact.TotalBlockCleared);
                    break;
                case 2:
                    strFact = string.Format("Laser beams were activated {0} times.", G.ProfileService.FunFact.TotalLaserActivated);
                    break;
                case 3:
                    strFact = string.Format("Laser beam cleared {0} blocks in total.", G.ProfileService.FunFact.TotalLaserClearedBlock);
                    break;
                case 4:
                    strFact = string.Format("The longest round took {0} seconds.", G.ProfileService.FunFact.LongestTurnInSecond);
                    break;
                case 5:
                    // Facts that need a threshold return empty instead, which falls back to the
                    // bounce fact below. Example: AllBlockClearedOneShot of 1 yields the bounce
                    // total.
                    if(G.ProfileService.FunFact.AllBlockClearedOneShot > 1)
                    {
                        strFact = string.Format("All blocks were cleared from the board {0} time", G.ProfileService.FunFact.AllBlockClearedOneShot);
                    }
                    else
                    {
                        strFact = string.Empty;
                    }
                    break;
                case 6:
                    strFact = string.Format("The blocks almost reached the ground {0} times.", G.ProfileService.FunFact.AlmostReachedGround);
                    break;
                case 7:
                    if(G.ProfileService.FunFact.GameEndWithoutBlockCleared)
                    {
                        strFact = "Game ends without any block cleared.";
                    }
                    else
                    {
                        strFact = string.Empty;
                    }
                    break;
                case 8:
                    if(G.ProfileService.FunFact.GameEndWithoutBoostCollected)
                    {
                        strFact = "Game end without any booster collected.";
                    }
                    else
                    {
                        strFact = string.Empty;
                    }

                    break;
                case 9:
                    strFact = string.Format("The bounciest ball bounced {0} times before hitting the ground.", G.ProfileService.FunFact.BouncestBallNumber);
                    break;
                case 10:
                    strFact = string.Format("The most effective shot cleared {0} blocks.", G.ProfileService.FunFact.BestShotClearedBlock);
                    break;
                case 11:
                    if (G.ProfileService.FunFact.ReachedLevelWithOneBall > 2)
                    {
                        strFact = string.Format("You reached level {0} with only one ball.", G.ProfileService.FunFact.ReachedLevelWithOneBall);
                    }
                    else
                    {
                        strFact = string.Empty;
                    }
                    break;
                case 12:
                    if (G.ProfileService.FunFact.CoinCollectedLastGame > 1)
                    {
                        strFact = string.Format("{0} coins collected during last game.", G.ProfileService.FunFact.CoinCollectedLastGame);
                    }
                    else
                    {
                        strFact = string.Empty;
                    }
                    break;
                default:
                    break;
            }

            // Any empty result, from an unmet threshold, a false flag or an unmatched index,
            // becomes the total bounce fact, so a non-empty sentence is returned.
            if(strFact == string.Empty)
            {
                strFact = string.Format("All balls bounced {0} times in total.", G.ProfileService.FunFact.TotalBounced);
            }

            return strFact;
        }

        public void AddTotalBounced(int bounce)
        {
            G.ProfileService.FunFact.TotalBounced += bounce;
        }

        public void AddTotalBlockCleared(int block)
        {
            G.ProfileService.FunFact.TotalBlockCleared += block;
        }

        public void StartRoundTime()
        {
            // Pair with EndRoundTime in the same scene, since both read Time.timeSinceLevelLoad.
            _roundTime = Time.timeSinceLevelLoad;
        }

        public void EndRoundTime()
        {
            // Turns the stored start into elapsed seconds and keeps the longest, truncated to
            // whole seconds. Example: start 12.0 and end 47.8 give 35.8, stored as 35 when the
            // record was below that.
            _roundTime = Time.timeSinceLevelLoad - _roundTime;
            if(_roundTime > G.ProfileService.FunFact.LongestTurnInSecond)
            {
                G.ProfileService.FunFact.LongestTurnInSecond = (int)_roundTime;
            }
        }

        public void CheckAllBlockCleared(int availableRows)
        {
            // Zero remaining rows counts as a full board clear.
            if(availableRows == 0)
            {
                G.ProfileService.FunFact.AllBlockClearedOneShot++;
            }
        }

        public void CheckBlockReachedGround(bool isReached)
        {
            if(isReached)
            {
                G.ProfileService.FunFact.AlmostReachedGround++;
            }
        }

        public void AddBlockClearedOneGame(int block)
        {
            _blockClearedOneGame += block;
        }

        public void CheckGameEndWithoutBlockCleared()
        {
            // Records whether the game just ended cleared no blocks, then resets the tally for the
            // next game.
            G.ProfileService.FunFact.GameEndWithoutBlockCleared = _blockClearedOneGame == 0;
            _blockClearedOneGame = 0;
        }

        public void CheckGameEndWithoutBoostCollected()
        {
            G.ProfileService.FunFact.GameEndWithoutBoostCollected = _boostCollectedOneGame == 0;
            _boostCollectedOneGame = 0;
        }

        public void addBoostCollectedOneGame (int boost)
        {
            _boostCollectedOneGame += boost;
        }

        public void CheckBouncestBall(int bouncest)
        {
            if(bouncest > G.ProfileService.FunFact.BouncestBallNumber)
            {
                G.ProfileService.FunFact.BouncestBallNumber = bouncest;
            }
        }

        public void AddBlockClearedOneShot(int block)
        {
            _blockClearedOneShot += block;
        }

        public void CheckBlockClearedOneShot()
        {
            // Keeps the best single-shot count and resets the tally, so call it once per shot
            // after that shot's AddBlockClearedOneShot calls. Example: tallies of 3 then 5 over
            // two shots leave a record of 5.
            if(_blockClearedOneShot > G.ProfileService.FunFact.BestShotClearedBlock)
            {
                G.ProfileService.FunFact.BestShotClearedBlock = _blockClearedOneShot;
            }
            _blockClearedOneShot = 0;
        }

        public void CheckReachLevelWithBall(int ball, int level)
        {
            // Only a count of exactly one ball qualifies, and the record keeps the highest such
            // level.
            if(ball == 1 && level > G.ProfileService.FunFact.ReachedLevelWithOneBall)
            {
                G.ProfileService.FunFact.ReachedLevelWithOneBall = level;
            }
        }

        public void AddCointCollectedLastGame (int coin)
        {
            _coinCollectedLastGame += coin;
        }

        public void SetCoinCollectedLastGame ()
        {
            // Overwrites instead of comparing, so the value reflects the last finished game; the
            // tally then restarts at zero.
            G.ProfileService.FunFact.CoinCollectedLastGame = _coinCollectedLastGame;
            _coinCollectedLastGame = 0;
        }
    }
}
