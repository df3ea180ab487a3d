/*
 * Holds a ball id with its count. Equality and hashing use only BallId, so entries with the same
 * id but different counts are equal.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Profile {
	public class UserBall : IEquatable<UserBall> {
		public string BallId;
		public int BallCount;

		public UserBall() {}

		/// <summary>
		/// Fields whose token is absent keep their defaults, null and 0.
		/// </summary>
		public UserBall(JToken jToken) {
			var val = jToken.SelectToken("BallId");
			if (val != null) BallId = (string)val;

			val = jToken.SelectToken("BallCount");
			if (val != null) BallCount = (int)val;
		}

		public override bool Equals(object obj) {
			return Equals(obj as UserBall);
		}

		public override int GetHashCode() {
			return BallId != null ? BallId.GetHashCode() : 0;
		}

		public bool Equals(UserBall other) {
			if ((object)other == null) return false;
			return BallId == other.BallId;
		}
	}
}
