using System;
using Data;
using Firebase.RemoteConfig;
using UnityEngine;

namespace Util
{
    /// <summary>
    /// Play options kept on the device.
    /// The control scheme is the player's choice (PlayerPrefs control_option: 1 pull, 0 hold);
    /// until the player has chosen, the remote config value "Control" decides ("1" or "true":
    /// pull). The effects follow the remote config value "VFX": unset, "1" or "true" turns every
    /// effect on, "0" or "false" turns them all off, any other text lists the EffectType names that
    /// are on (e.g. "AimEffect,HitEffect").
    /// </summary>
    public static class LocalDataHelper
    {
        public enum EffectType
        {
            AimEffect,
            HitEffect,
            AddBallEffect,
        }

        public static bool UsePullControl()
        {
            int option = PlayerPrefs.GetInt(C.PlayerPrefsKey.ControlOption, -1);
            if (option >= 0)
            {
                return option == 1;
            }
            var remote = remoteValue(C.FirebaseRemoteKey.Control);
            return remote == "1" || remote == "true";
        }

        public static void SetUsePullControl(bool usePullControl)
        {
            PlayerPrefs.SetInt(C.PlayerPrefsKey.ControlOption, usePullControl ? 1 : 0);
            PlayerPrefs.Save();
        }

        public static bool EnableVFX(EffectType type)
        {
            var remote = remoteValue(C.FirebaseRemoteKey.VFX);
            if (remote == "" || remote == "1" || remote == "true")
            {
                return true;
            }
            if (remote == "0" || remote == "false")
            {
                return false;
            }
            return Array.IndexOf(remote.Split(','), type.ToString().ToLowerInvariant()) >= 0;
        }

        private static string remoteValue(string key)
        {
            var value = FirebaseRemoteConfig.GetValue(key).StringValue;
            return value == null ? "" : value.Replace(" ", "").ToLowerInvariant();
        }
    }
}
