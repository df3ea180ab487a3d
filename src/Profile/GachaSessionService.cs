/*
 * Loads and appends gacha session records in a JSON file at DataPaths.GachaSession, creating and
 * saving an empty file on first run. Load has to run before AddNewSession, and each added session
 * rewrites the whole file.
 */
using Battle.Statistics;
using static Data.C;
using Newtonsoft.Json;
using System.IO;

namespace Profile
{
	public class GachaSessionService
	{
        private GachaSessionData _data;

        public void Load()
        {
            if (!File.Exists(DataPaths.GachaSession))
            {
                _data = new GachaSessionData();
                save();
            }
            else
            {
                string json = File.ReadAllText(DataPaths.GachaSession);
                _data = JsonConvert.DeserializeObject<GachaSessionData>(json);
            }

            // Marks the file for exclusion from iCloud backup when it is not already flagged.
            if (!G.ProfileService.IsSetNoBackupFlagInICloud(DataPaths.GachaSession))
            {
                G.ProfileService.SetNoBackupFlagInICloud(DataPaths.GachaSession);
            }
        }

        public void AddNewSession (GachaSession session)
        {
            _data.GachaSessions.Add(session);

            save();
        }

        private void save()
        {
            string json = JsonConvert.SerializeObject(_data);
            // File.CreateText replaces any existing content.
            StreamWriter writer = File.CreateText(DataPaths.GachaSession);
            writer.Write(json);
            writer.Close();
        }
    }
}
