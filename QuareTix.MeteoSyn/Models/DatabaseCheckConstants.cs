namespace QuareTix.MeteoSyn.Models
{
    // The constants the database check-up (DatabaseCompleteUpdate, FindingEntry) compares its int
    // actions, phases and log states with; the values are those its earlier version
    // (DatabaseReport) wrote as literals.

    /// <summary>
    /// The status argument of DatabaseCompleteUpdate.AddLog.
    /// </summary>
    public static class AssistColor
    {
        public const string Info = "Info";
        public const string Warning = "Warning";
        public const string Error = "Error";
    }

    public enum RepairActions
    {
        None = 0,
        Delete = 1,
        Update = 2,
        Insert = 3
    }

    public static class ModificationAction
    {
        public const int NONE = 0;
        public const int DELETE = 1;
    }

    /// <summary>
    /// The confidence argument of DuplicateLocation.SetAction.
    /// </summary>
    public static class Reason
    {
        public const int CHANGE = -99;
        public const int CONFIRM = 3;
    }

    public static class DbCheckPhase
    {
        public const int Duplicates = 0;
        public const int InvalidWBVs = 3;
    }

    public enum Actions
    {
        none = -99,
        add = 0,
        remove_and_add = 2
    }

    public static class WeatherStation
    {
        public enum Action
        {
            NONE = 0
        }
    }
}
