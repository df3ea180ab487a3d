/*
 * Serializable container for gacha session records, started empty so a new save has a list.
 */
using System.Collections.Generic;
using Battle.Statistics;

namespace Profile
{
	public class GachaSessionData
	{
        public List<GachaSession> GachaSessions;

        public GachaSessionData()
		{
            GachaSessions = new List<GachaSession>();
        }
	}
}
