using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

namespace Util
{
    /// <summary>
    /// Calls that go to the phone's own UI and locale. Toasts and message boxes are written to the
    /// log.
    /// </summary>
    public static class NativeHelper
    {
        private const string CountryKey = "native_country_code";

        /// <summary>
        /// Upper-case two-letter country: the one RequestGetCountry got, else the device region's.
        /// </summary>
        public static string GetCountryCode()
        {
            var country = PlayerPrefs.GetString(CountryKey, string.Empty);
            if (!string.IsNullOrEmpty(country))
            {
                return country;
            }
            return RegionInfo.CurrentRegion.TwoLetterISORegionName.ToUpperInvariant();
        }

        /// <summary>
        /// Asks the country service named by the GAME_COUNTRY_URL setting (an answer of a
        /// two-letter code) and keeps the answer. With no setting it asks nothing.
        /// </summary>
        public static IEnumerator RequestGetCountry()
        {
            var url = Environment.GetEnvironmentVariable("GAME_COUNTRY_URL");
            if (string.IsNullOrEmpty(url))
            {
                yield break;
            }

            var www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                yield break;
            }
            var country = www.text.Trim().ToUpperInvariant();
            if (country.Length == 2)
            {
                PlayerPrefs.SetString(CountryKey, country);
                PlayerPrefs.Save();
            }
        }

        public static void ShowToast(string message)
        {
            Debug.Log("[Toast] " + message);
        }

        public static void ShowMessage(string title, string message, string button)
        {
            Debug.Log("[Message] " + title + ": " + message + " [" + button + "]");
        }
    }
}
