using System;
using System.Collections;
using UnityEngine;

namespace Util
{
    public static class BlinkHelper
    {
        /// <summary>
        /// Blinks the given number of times: blinker(true), wait, blinker(false), with the same
        /// wait between blinks.
        /// </summary>
        public static IEnumerator BlinkFull(int times, float duration, Action<bool> blinker)
        {
            for (int i = 0; i < times; i++)
            {
                if (i > 0)
                    yield return new WaitForSeconds(duration);
                blinker(true);
                yield return new WaitForSeconds(duration);
                blinker(false);
            }
        }
    }
}
