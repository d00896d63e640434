/*
 * Opens a help page in the user's language by building a URL from a base, a language segment, a
 * separator and the given help id.
 */
using System;

namespace QuareTix.Lm
{
    public class HelpController
    {
        public void ShowHelp(string id)
        {
            // German is tested first, then Spanish, and any other GUI language falls back to the
            // third segment. The id is appended raw, so an invalid result makes the Uri
            // constructor throw.
            string arg = (HelpIDs.IsGuiGerman() ? StringResources.StringTable.wkZluvAhJL(unchecked(1002756778 + 340526084) ^ 1343282746) : ((HelpIDs.IsGuiSpanish() ? StringResources.StringTable.wkZluvAhJL(unchecked(-911019297 + 2098783766) ^ 1187764273) : StringResources.StringTable.wkZluvAhJL(unchecked(-(-394160336)) ^ 394160204))));
            Uri uri = new Uri(StringResources.StringTable.wkZluvAhJL(~1237355338 ^ -1237356395) + arg + StringResources.StringTable.wkZluvAhJL(42513927 ^ 42513009) + id);
            WebFunctions.OpenUrl(uri.AbsoluteUri);
        }
    }

}
