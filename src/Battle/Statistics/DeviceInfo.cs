namespace Battle.Statistics
{
    /// <summary>
    /// The device and app, as sent with a feedback.
    /// </summary>
    public class DeviceInfo
    {
        public string Platform;
        public string OSVersion;
        public string Name;
        public string Country;
    }
}
