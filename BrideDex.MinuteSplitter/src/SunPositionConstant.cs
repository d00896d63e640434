namespace BrideDex.MinuteSplitter
{
    /// <summary>
    /// Fixed counts of the hourly and minute series the splitter works on.
    /// </summary>
    public static class SunPositionConstant
    {
        public const int HoursInDay = 24;
        public const int HoursInYear = 8760;
        public const int MinutesInHour = 60;
        public const int MinutesInYear = HoursInYear * MinutesInHour;
    }
}
