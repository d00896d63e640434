/*
 * Checks whether a named switch is on by searching the static Toggles string and the process
 * command line together; SetOn and SetOff change only Toggles.
 */
using System;

namespace QuareTix.MeteoSyn.Api
{
    public class FeatureToggle
    {
        public static string Toggles;

        public static bool IsOn(string toggle)
        {
            // A null separator splits on whitespace, so a command-line token such as "/Lang=de" is
            // stripped to Lang=de and matches the toggle lang.
            var tokens = (Toggles + " " + Environment.CommandLine).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            return Array.Exists(tokens, t =>
            {
                var token = t.Trim('"').TrimStart('/', '-');
                // A toggle with a value, like lang=de, counts by its name.
                return string.Equals(token, toggle, StringComparison.OrdinalIgnoreCase)
                    || token.StartsWith(toggle + "=", StringComparison.OrdinalIgnoreCase);
            });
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
