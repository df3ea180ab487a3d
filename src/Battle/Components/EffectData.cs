/*
 * Serializable record pairing an Effect with its target, type and duration.
 */
using System;

namespace Battle.Components
{
	[Serializable]
	public class EffectData
	{
		public EffectTarget Target;
		public EffectType Type;
		public Effect Effect;
		public float Duration;
	}
}
