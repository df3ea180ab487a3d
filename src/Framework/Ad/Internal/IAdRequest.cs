/*
 * Wraps an Admob request in a network-neutral type: callers chain Builder calls such as
 * AddTestDevice, and Build passes the finished Admob request to the private constructor.
 */
using GoogleMobileAds.Api;

namespace Framework.Ad.Internal.AdFactory
{
    /// <summary>
    /// Network-neutral ad request; for Admob it carries the SDK's own request.
    /// </summary>
    public class IAdRequest
    {
        /// <summary>
        /// Internal, so code outside this assembly sees only the neutral type and never the SDK
        /// request.
        /// </summary>
        internal AdRequest AdmobRequest { get; private set; }

        private IAdRequest(AdRequest admobRequest)
        {
            AdmobRequest = admobRequest;
        }

        public class Builder
        {
            private readonly AdRequest.Builder _admobBuilder = new AdRequest.Builder();

            public Builder AddTestDevice(string deviceId)
            {
                _admobBuilder.AddTestDevice(deviceId);
                return this;
            }

            public IAdRequest Build()
            {
                return new IAdRequest(_admobBuilder.Build());
            }
        }
    }
}
