/*
 * Numbers the weekdays with Sunday as 1 through Saturday as 7.
 */
using UnityEngine;

namespace Util {
    /// <summary>
    ///
    /// 曜日
    /// </summary>
    public enum WeekDay {
        /// <summary>
        /// Starts at 1, so each value is one more than the matching System.DayOfWeek.
        /// </summary>
        SUN = 1,
        MON = 2,
        TUE = 3,
        WED = 4,
        THU = 5,
        FRI = 6,
        SAT = 7
    }
}
