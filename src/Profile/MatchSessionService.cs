/*
 * Keeps the match session list in memory and mirrors it to a JSON file at
 * Data.C.DataPaths.MatchSession. Load must run before any other member, because they all read
 * _data. Every change rewrites the whole file through save.
 */
using System.Collections.Generic;
using System.IO;
using Battle.Statistics;
using Newtonsoft.Json;

namespace Profile {
	public class MatchSessionService {
		MatchSessionData _data;

		public int MatchCount { get { return _data.MatchSessions.Count; } }

		public void Load() {
			// With no file yet, writes the freshly built data so later loads find a file, and then
			// marks it to be excluded from iCloud backup.
			if (!File.Exists(Data.C.DataPaths.MatchSession)) {
				_data = new MatchSessionData();
				var json = JsonConvert.SerializeObject(_data);
				var writer = File.CreateText(Data.C.DataPaths.MatchSession);
				writer.Write(json);
				writer.Close();
			}
			else {
				var json = File.ReadAllText(Data.C.DataPaths.MatchSession);
				_data = JsonConvert.DeserializeObject<MatchSessionData>(json);
			}

			if (!G.ProfileService.IsSetNoBackupFlagInICloud(Data.C.DataPaths.MatchSession))
				G.ProfileService.SetNoBackupFlagInICloud(Data.C.DataPaths.MatchSession);
		}

		public void AddNewSession(MatchSession session) {
			_data.MatchSessions.Add(session);
			save();
		}

		public List<MatchSession> GetRange(int startIndex, int count) {
			if (startIndex >= 0 && startIndex < _data.MatchSessions.Count && count > 0) {
				// Clamps count to the list end: with 10 sessions, start 8 and count 5 becomes 2,
				// returning items 8 and 9.
				if (startIndex + count > _data.MatchSessions.Count) count = _data.MatchSessions.Count - startIndex;
				var result = new List<MatchSession>();
				for (var i = startIndex; i < startIndex + count; i++) {
					result.Add(_data.MatchSessions[i]);
				}
				return result;
			}
			// A start outside the list or a count of zero or less gives null, not an empty list.
			return null;
		}

		public void RemoveRange(int startIndex, int count) {
			// Bad arguments are ignored without error, and nothing is saved.
			if (startIndex >= 0 && startIndex < _data.MatchSessions.Count && count > 0) {
				if (startIndex + count > _data.MatchSessions.Count) count = _data.MatchSessions.Count - startIndex;
				_data.MatchSessions.RemoveRange(startIndex, count);
				save();
			}
		}

		public int GetCount() {
			return _data.MatchSessions.Count;
		}

		void save() {
			var json = JsonConvert.SerializeObject(_data);
			var writer = File.CreateText(Data.C.DataPaths.MatchSession);
			writer.Write(json);
			writer.Close();
		}
	}
}
