using System;

namespace QuareTix.MeteoSyn.Api
{
    public class FeatureToggle
    {
        public static string Toggles;

        public static bool IsOn(string toggle)
        {
            return (Toggles + Environment.CommandLine).ToLower().Contains(toggle.ToLower());
        }

        public static void SetOff(string toggle)
        {
            Toggles = Toggles?.Replace(toggle, string.Empty);
        }

        public static void SetOn(string toggle)
        {
            Toggles = Toggles + " " + toggle;
        }
    }
}
