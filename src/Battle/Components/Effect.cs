/*
 * Plays a visual effect for a limited time. Play or PlayWithColor activates the root, starts the
 * particle system and arms a timer. Update advances that timer each frame and calls Stop when it
 * runs out, which deactivates the root.
 */
using UnityEngine;

namespace Battle.Components
{
	public class Effect : MonoBehaviour 
	{
		public GameObject EffectRoot;
		public ParticleSystem ParticleSystem;

		private float _duration;
		private float _currentDurration;
		private bool _isPlaying;

		public void Play(float customDuration)
		{
			// A duration of zero or less falls back to half a second.
			if (customDuration > 0)
			{
				_duration = customDuration;
			}
			else
			{
				_duration = 0.5f;
			}

			_currentDurration = 0;
			_isPlaying = true;

			if (EffectRoot != null)
			{
				EffectRoot.SetActive(true);
			}

			if (ParticleSystem != null)
			{
				ParticleSystem.Play();
			}
		}

		public void PlayWithColor(float customDuration, Color color) {
			if (customDuration > 0)
			{
				_duration = customDuration;
			}
			else
			{
				_duration = 0.5f;
			}

			_currentDurration = 0;
			_isPlaying = true;

			if (EffectRoot != null)
			{
				EffectRoot.SetActive(true);
			}

			if (ParticleSystem != null)
			{
				var main = ParticleSystem.main;
				// The start colour is set through the main module before Play, so the new
				// particles take it.
				main.startColor = color;
				ParticleSystem.Play();
			}
		}

		public void Stop()
		{
			_isPlaying = false;
			_currentDurration = 0;

			if (EffectRoot != null)
			{
				EffectRoot.SetActive(false);
			}
		}

		void Update()
		{
			if (_isPlaying)
			{
				_currentDurration += Time.deltaTime;
				if (_currentDurration >= _duration)
				{
					Stop();
				}
			}
		}
	}
}
