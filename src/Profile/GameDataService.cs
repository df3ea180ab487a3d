/*
 * Keeps one saved in-progress level as encrypted JSON at DataPaths.GameData. Load starts from a
 * fresh LevelData and replaces it with the decrypted file when one exists; SetGameData swaps in
 * new data, and Save or ClearGameData set the HasSaved flag before writing the whole object out.
 */
using static Data.C;
using Newtonsoft.Json;
using UnityEngine;
using Util;
using System.IO;
using static Battle.Controllers.BlockGenerator;

namespace Profile
{
    public class GameDataService
	{
        private LevelData _data;

		public bool HasSaved {
			get {
				return _data.HasSaved;
			}
		}

        public LevelData GetGameData {
            get {
                return _data;
            }
        }

        public void Load()
        {
            _data = new LevelData();
            if (File.Exists(DataPaths.GameData))
            {
                string json = File.ReadAllText(DataPaths.GameData);
                parseGameData(json);
            }
            else
            {
                _data.HasSaved = false;
            }
        }

        private void parseGameData (string json)
        {
            try
            {
                // A decryption or parse failure is only logged, leaving the fresh LevelData from
                // Load in place.
                json = EncryptionUtil.Decrypt(json);
                _data = JsonConvert.DeserializeObject<LevelData>(json);
            }
            catch
            {
                Debug.Log("Parse Game Data failed");
            }
        }
        
        private void save()
        {
            var setting = new JsonSerializerSettings();
            // Reference loops in the level data are skipped instead of raising a serialization
            // error.
            setting.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            var json = JsonConvert.SerializeObject(_data, Formatting.None, setting);
            json = EncryptionUtil.Encrypt(json);
            using (StreamWriter writer = File.CreateText(DataPaths.GameData))
            {
                writer.Write(json);
            }
        }

        public void SetGameData(LevelData data)
        {
            if (data == null)
            {
                return;
            }
            _data = data;
        }

        public void ClearGameData()
        {
            // Clearing keeps the data but writes it with HasSaved false, so a later Load reports
            // no saved game.
            _data.HasSaved = false;
            save();
        }

		public void Save ()
		{
			_data.HasSaved = true;
			save ();
		}
	}
}
