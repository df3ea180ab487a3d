/*
 * Plays sound effects and looping background music from a serialized list of tagged clips. On/off
 * switches stored in PlayerPrefs set source volumes either to a maximum from Data.C or to zero.
 * Awake publishes the instance, keeps it across scene loads, loads both switches and creates one
 * status slot per regular source. Tags marked as regular play through a pool of regular sources,
 * where each slot remembers a tag and its last play time so the same sound is not replayed within
 * 0.1 s. All other effects share a single source.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Util {
    public class SoundManager : MonoBehaviour {
        /// <summary>
        /// Set in Awake, so the last SoundManager to wake replaces any earlier one.
        /// </summary>
        public static SoundManager Instance;

        [SerializeField]
        private AudioSource _sfxAudioSource;

        [SerializeField]
        private List<AudioSource> _sfxRegularAudioSources;

        [SerializeField]
        private AudioSource _bgAudioSource;

        [SerializeField]
        private List<AudioClipData> _listClip;

        private List<AudioTag> _currentRegularAudioTags = new List<AudioTag>();
        private AudioTag _currentLoopAudioTag;
        /// <summary>
        /// One slot per regular audio source, matched by index; null means that source is free.
        /// </summary>
        private AudioPlayedTime[] _currentRegularSourceStatus;

        private bool _isEnableSoundEffect;
        private bool _isEnableMusicBg;

        public bool IsEnableSoundEffect {
            set {
                _isEnableSoundEffect = value;
                // The choice is saved immediately so it is kept across sessions. Effects are
                // silenced through volume, not stopped.
                PlayerPrefs.SetInt("sound_effect", _isEnableSoundEffect ? 1 : 0);
                PlayerPrefs.Save();
                _sfxAudioSource.volume = _isEnableSoundEffect ? Data.C.MaxSoundFxVolume : 0;
                foreach (AudioSource audioSource in _sfxRegularAudioSources) {
                    audioSource.volume = _isEnableSoundEffect ? Data.C.MaxSoundFxVolume : 0;
                }
            }
            get {
                return _isEnableSoundEffect;
            }
        }

        public bool IsEnableMusicBG {
            set {
                _isEnableMusicBg = value;
                PlayerPrefs.SetInt("music_background", _isEnableMusicBg ? 1 : 0);
                PlayerPrefs.Save();
                _bgAudioSource.volume = _isEnableMusicBg ? Data.C.MaxSoundBgVolume : 0;
            }
            get {
                return _isEnableMusicBg;
            }
        }

        public void Awake() {
            Instance = this;
            DontDestroyOnLoad(this);

            // Missing keys default to 1, so music and effects both start enabled when nothing has
            // been saved.
            IsEnableMusicBG = PlayerPrefs.GetInt("music_background", 1) == 1;
            IsEnableSoundEffect = PlayerPrefs.GetInt("sound_effect", 1) == 1;

            // All slots start empty, one for each regular source.
            _currentRegularSourceStatus = new AudioPlayedTime[_sfxRegularAudioSources.Count];
        }

        /// <summary>
        /// When effects are off, nothing plays at all. Otherwise the first clip with a matching tag
        /// is used.
        /// </summary>
        public void PlayOneShot(AudioTag tag) {
            if (!_isEnableSoundEffect)
                return;
            for (int i = 0; i < _listClip.Count; i++) {
                if (_listClip[i].Tag == tag) {
                    if (_currentRegularAudioTags.IndexOf(tag) >= 0)
                        PlayRegularAudio(tag, _listClip[i].Clip);
                    else
                        PlayOneShot(_listClip[i].Clip);
                    break;
                }
            }
        }

        public void PlayLoop(AudioTag tag) {
            // Asking for the loop that is already set does not restart it. Music ignores the
            // effect switch; only its volume mutes it.
            if (_currentLoopAudioTag == tag)
                return;

            playLoop(tag);
        }

        public void AddRegularTag(AudioTag tag) {
            if (_currentRegularAudioTags.IndexOf(tag) < 0)
                _currentRegularAudioTags.Add(tag);
        }

        public void RemoveRegularTag(AudioTag tag) {
            if (_currentRegularAudioTags.IndexOf(tag) >= 0) {
                // Also frees the slot holding this tag, so its source can be reused.
                _currentRegularAudioTags.Remove(tag);

                for (int i = 0; i < _currentRegularSourceStatus.Length; i++) {
                    if (_currentRegularSourceStatus[i] != null && _currentRegularSourceStatus[i].Tag == tag) {
                        _currentRegularSourceStatus[i] = null;
                        break;
                    }
                }
            }
        }

        public void PauseLoop() {
            _bgAudioSource.Pause();
        }

        public void UnPauseLoop() {
            _bgAudioSource.UnPause();
        }

        private void playLoop(AudioTag tag) {
            _currentLoopAudioTag = tag;

            for (int i = 0; i < _listClip.Count; i++) {
                if (_listClip[i].Tag == tag) {
                    playBgSound(_listClip[i].Clip);
                    break;
                }
            }
        }

        private int getRegularIndexByTag(AudioTag tag) {
            for (int i = 0; i < _currentRegularSourceStatus.Length; i++) {
                if (_currentRegularSourceStatus[i] != null && _currentRegularSourceStatus[i].Tag == tag) {
                    return i;
                }
            }
            return -1;
        }

        private int getFirstEmptyRegularIndex() {
            for (int i = 0; i < _currentRegularSourceStatus.Length; i++) {
                if (_currentRegularSourceStatus[i] == null) {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Here every slot is non-null, because this is reached only after
        /// getFirstEmptyRegularIndex found no free slot.
        /// </summary>
        private int getOldestRegularIndex() {
            int index = 0;
            for (int i = 0; i < _currentRegularSourceStatus.Length; i++) {
                if (_currentRegularSourceStatus[i].PlayedTime < _currentRegularSourceStatus[index].PlayedTime) {
                    index = i;
                }
            }

            return index;
        }

        /// <summary>
        /// Slot choice: first the slot already holding the tag, then the first free slot, and
        /// otherwise the slot played longest ago, which is taken over.
        /// </summary>
        private void PlayRegularAudio(AudioTag tag, AudioClip clip) {
            int index = getRegularIndexByTag(tag);
            if (index < 0) {
                index = getFirstEmptyRegularIndex();
                if (index >= 0) {
                    // New slots start with a time of 0, so the first play passes the 0.1 s check
                    // once Time.time is above 0.1.
                    _currentRegularSourceStatus[index] = new AudioPlayedTime(tag, 0);
                }
            }
            if (index < 0) {
                index = getOldestRegularIndex();
                _currentRegularSourceStatus[index] = new AudioPlayedTime(tag, 0);
            }

            // Example: a tag played at 5.00 s and requested again at 5.05 s is skipped; requested
            // at 5.20 s, it plays and the stored time becomes 5.20.
            if (Time.time - _currentRegularSourceStatus[index].PlayedTime <= 0.1f) {
                return;
            } else {
                _currentRegularSourceStatus[index].PlayedTime = Time.time;
            }
            _sfxRegularAudioSources[index].PlayOneShot(clip);
        }

        /// <summary>
        /// Clip overload used by the tag-based PlayOneShot for tags not marked as regular.
        /// </summary>
        private void PlayOneShot(AudioClip clip) {
            _sfxAudioSource.PlayOneShot(clip);
        }

        private void playBgSound(AudioClip clip) {
            _bgAudioSource.clip = clip;
            _bgAudioSource.loop = true;
            _bgAudioSource.Play();
        }

        /// <summary>
        /// Per-slot record of which tag a regular source serves and when it last played.
        /// </summary>
        class AudioPlayedTime {
            public AudioTag Tag;
            public float PlayedTime;

            public AudioPlayedTime(AudioTag tag, float time) {
                Tag = tag;
                PlayedTime = time;
            }
        }
    }

    /// <summary>
    /// Serializable so the tag and clip pairs can be edited in the inspector list.
    /// </summary>
    [System.Serializable]
    public class AudioClipData {
        public AudioClip Clip;
        public AudioTag Tag;
    }
}
