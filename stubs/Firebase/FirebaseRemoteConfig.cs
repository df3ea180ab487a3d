// Stand-in for Firebase Remote Config (namespace Firebase.RemoteConfig): only the members this
// project calls. There is no server: the values are the ones given to SetDefaults, which only
// tests call; with none given, a fetch still succeeds and every value is empty.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }

    public enum FetchFailureReason
    {
        /// <summary>No failure.</summary>
        Invalid,
        Throttled,
        Error
    }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; }
        public FetchFailureReason LastFetchFailureReason { get; internal set; }
        public DateTime ThrottledEndTime { get; }
    }

    public struct ConfigValue
    {
        readonly string _value;

        internal ConfigValue(string value)
        {
            _value = value;
        }

        /// <summary>Empty when the key has no value.</summary>
        public string StringValue
        {
            get { return _value ?? string.Empty; }
        }
    }

    public static class FirebaseRemoteConfig
    {
        static readonly object _lock = new object();
        static readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        static readonly ConfigInfo _info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };

        /// <summary>The values GetValue answers with; bools as "true"/"false", numbers invariant.</summary>
        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            lock (_lock)
            {
                _values.Clear();
                foreach (var pair in defaults)
                {
                    var value = pair.Value is bool b ? (b ? "true" : "false") : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                    _values[pair.Key] = value;
                }
            }
        }

        /// <summary>Completes at once with LastFetchStatus.Success.</summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            lock (_lock)
            {
                _info.LastFetchStatus = LastFetchStatus.Success;
                _info.LastFetchFailureReason = FetchFailureReason.Invalid;
            }
            return Task.CompletedTask;
        }

        /// <summary>The fetched values are the defaults, so there is nothing more to switch to.</summary>
        public static bool ActivateFetched()
        {
            return true;
        }

        public static ConfigValue GetValue(string key)
        {
            lock (_lock)
            {
                string value;
                _values.TryGetValue(key, out value);
                return new ConfigValue(value);
            }
        }

        public static ConfigInfo Info
        {
            get { return _info; }
        }
    }
}
