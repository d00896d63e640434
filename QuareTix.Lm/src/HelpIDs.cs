using System;
using System.Threading;

/// <summary>
/// Holds all help IDs. 
/// Also provides functions to retrieve all help URLs and related language information about help.
/// </summary>
public class HelpIDs
{
    /// <summary>
    /// Access_Register help link
    /// </summary>
    public static string Access_Register
    {
        get
        {
            return IsGuiGerman() ? "LM/ConfigMPLXAccount.htm" :
                   IsGuiSpanish() ? "LM/ConfigMPLXAccount.htm" :
                   "LM/ConfigMPLXAccount.htm";
        }
    }

    /// <summary>
    /// Returns if the help file with the german language should be opened
    /// </summary>
    public static bool IsGuiGerman()
    {
        return Thread.CurrentThread.CurrentUICulture.ThreeLetterISOLanguageName.ToLower() == "deu";
    }
    /// <summary>
    /// Returns if the help file with the spanish language should be opened
    /// </summary>
    public static bool IsGuiSpanish()
    {
        return Thread.CurrentThread.CurrentUICulture.ThreeLetterISOLanguageName.ToLower() == "spa";
    }
}
