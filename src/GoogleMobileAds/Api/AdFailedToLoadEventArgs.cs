using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the event arguments sent with AdFailedToLoad events. The event argments include a
    /// message indicating the cause of the error.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the message summarizing the ad failed to load event.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }
    }
}
