/*
 * Serializable container for match session records, started empty so new data has a list.
 */
using System.Collections.Generic;
using Battle.Statistics;

namespace Profile
{
    public class MatchSessionData
    {
        public List<MatchSession> MatchSessions;

        public MatchSessionData()
        {
            MatchSessions = new List<MatchSession>();
        }
    }
}
