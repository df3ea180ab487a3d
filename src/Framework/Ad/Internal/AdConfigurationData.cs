using Newtonsoft.Json;
using UnityEngine;

namespace Framework.Ad.Internal.AdFactory
{
    /// <summary>
    /// Ad settings: the mediation config's URL and the Admob ad unit ids. Shipped as the
    /// androidAdConfigurationData resource, kept as JSON under a PlayerPrefs key once changed.
    /// Only the fields below go to and from JSON.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AdConfigurationData : ScriptableObject
    {
        [JsonProperty]
        public string Remote_URL;
        [JsonProperty]
        public string Admob_Banner_AUID;
        [JsonProperty]
        public string Admob_Interstitial_AUID;
        [JsonProperty]
        public string Admob_Rewarded_AUID;

        public string ToJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Throws on JSON that does not parse; AdManager.GetConfiguration catches it.
        /// </summary>
        public void LoadFromJson(string json)
        {
            JsonConvert.PopulateObject(json, this);
        }
    }
}
