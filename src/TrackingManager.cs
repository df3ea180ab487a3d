/*
 * Sends analytics events to Firebase Analytics. Each dictionary entry becomes a parameter whose
 * value is turned into invariant-culture text, so numbers log the same under any device locale.
 * TrackEvent names the event after the enum member, TrackPurchase logs a fixed "purchase" event
 * with item fields, and the group helpers turn levels and minutes into bucket labels.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Firebase.Analytics;

/// <summary>
/// Analytics events, logged through Firebase Analytics. Parameter values are sent as text.
/// </summary>
public static class TrackingManager
{
    /// <summary>
    /// Events are logged under the member names, so renaming a member changes the event name that
    /// is sent.
    /// </summary>
    public enum EventType
    {
        button_allow,
        button_get_ball,
        button_home_from_pause,
        button_home_start,
        button_magnet_in_ap,
        button_rating,
        button_retry,
        button_shop,
        button_skip_to_final_gameover,
        button_tutorial_ap,
        button_watch_ads_for_coins,
        button_watch_ads_to_cont,
        completed_tutorial,
        constellation_unlock,
        earn_credits,
        gacha_get_ball,
        highscore,
        log_purchase,
        screen_achievement,
        screen_action_phase,
        screen_action_phase_new,
        screen_allow_to_enable_pn,
        screen_close_achievement,
        screen_close_action_phase,
        screen_close_gacha,
        screen_close_main,
        screen_close_shop_credit,
        screen_gacha,
        screen_gameover_continue_omc,
        screen_gameover_end_game_duration,
        screen_gameover_end_game_level,
        screen_main,
        screen_shop,
        screen_shop_credit,
        spent_credits,
        unlocked_achievement,
    }

    public static class ParameterName
    {
        public const string LEVEL = "level";
        public const string CONTENT_TYPE = "content_type";
        public const string CONTENT_ID = "content_id";
        public const string VALUE_TO_SUM = "value_to_sum";
        public const string SUCCESS = "success";
    }

    /// <summary>
    /// value, when given, is sent as the parameter "value".
    /// </summary>
    public static void TrackEvent(EventType eventType, Dictionary<string, object> parameters = null, object value = null)
    {
        var list = toParameters(parameters);
        if (value != null)
        {
            // Appended after the dictionary's entries, so a dictionary key "value" yields two
            // parameters named "value".
            list.Add(new Parameter("value", text(value)));
        }
        FirebaseAnalytics.LogEvent(eventType.ToString(), list.ToArray());
    }

    /// <summary>
    /// A purchase of quantity items of contentId at price each, logged as the event "purchase".
    /// </summary>
    public static void TrackPurchase(string contentName, string contentId, int quantity, float price, string currency, string transactionId, Dictionary<string, object> parameters)
    {
        var list = toParameters(parameters);
        list.Add(new Parameter("item_name", contentName));
        list.Add(new Parameter("item_id", contentId));
        list.Add(new Parameter("quantity", text(quantity)));
        list.Add(new Parameter("price", text(price)));
        list.Add(new Parameter("currency", currency));
        list.Add(new Parameter("transaction_id", transactionId));
        FirebaseAnalytics.LogEvent("purchase", list.ToArray());
    }

    /// <summary>
    /// Levels in groups of ten: "1-10", "11-20", ...
    /// </summary>
    public static string GetLevelGroup(int level)
    {
        // Level 1 gives 0/10*10+1 = 1, so "1-10"; level 25 gives 24/10*10+1 = 21, so "21-30";
        // level 0 or below is clamped to 0 and lands in "1-10".
        int first = Math.Max(0, level - 1) / 10 * 10 + 1;
        return first + "-" + (first + 9);
    }

    /// <summary>
    /// Minutes in groups: "0-1", "1-2", "2-5", "5-10", "10-15", "15-30", "30-60", "60+".
    /// </summary>
    public static string GetDurationGroup(float minutes)
    {
        int[] bounds = { 1, 2, 5, 10, 15, 30, 60 };
        int low = 0;
        // Bounds ascend, so the first bound above minutes closes the group: 3.5 passes 1 and 2 and
        // is under 5, giving "2-5"; exactly 5 gives "5-10".
        foreach (var bound in bounds)
        {
            if (minutes < bound)
            {
                return low + "-" + bound;
            }
            low = bound;
        }
        // Reached only at 60 minutes or more, giving "60+"; NaN fails every comparison and ends
        // here too.
        return low + "+";
    }

    private static List<Parameter> toParameters(Dictionary<string, object> parameters)
    {
        var list = new List<Parameter>();
        // A null dictionary yields an empty list, so callers may pass none.
        if (parameters != null)
        {
            foreach (var pair in parameters)
            {
                list.Add(new Parameter(pair.Key, text(pair.Value)));
            }
        }
        return list;
    }

    private static string text(object value)
    {
        // Invariant culture writes decimals with "." on every device; a null value becomes an
        // empty string.
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
