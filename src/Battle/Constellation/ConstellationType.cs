namespace Battle.Constellation
{
    /// <summary>
    /// The twelve zodiac constellations in the order they unlock; the int value is the
    /// constellation Id stored in the profile (ARIES is 0).
    /// </summary>
    public enum ConstellationType
    {
        ARIES,
        TAURUS,
        GEMINI,
        CANCER,
        LEO,
        VIRGO,
        LIBRA,
        SCORPIO,
        SAGITTARIUS,
        CAPRICORN,
        AQUARIUS,
        PISCES,
    }
}
