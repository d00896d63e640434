/*
 * Keeps per-user settings through the .NET ApplicationSettingsBase store: each property reads and
 * writes the base indexer under its own key, and the attribute supplies the value used until one
 * is saved. UpgradeIfRequired is meant to be called before the settings are read, so that values
 * saved by an earlier application version are carried over once.
 */
namespace QuareTix.MeteoSyn.Api
{
  using System.Configuration;
  using System.Diagnostics.CodeAnalysis;


  public class UserSettings : ApplicationSettingsBase
  {
    [UserScopedSetting]
    [global::System.Configuration.DefaultSettingValueAttribute("")]
    public string Country
    {
      get { return (string)this["Country"]; }
      set { this["Country"] = value; }
    }


    [global::System.Configuration.DefaultSettingValueAttribute("DEU")]
    [UserScopedSetting]
    public string LastSelectedCountry
    {
      get { return (string)this["LastSelectedCountry"]; }
      set { this["LastSelectedCountry"] = value; }
    }


    [global::System.Configuration.DefaultSettingValueAttribute("")]
    [UserScopedSetting]
    public string LastSelectedTab
    {
      get { return (string)this["LastSelectedTab"]; }
      set { this["LastSelectedTab"] = value; }
    }


    /// <summary>
    /// A new version's settings store starts from this default, so the first run after a version
    /// change reports that an upgrade is needed.
    /// </summary>
    [global::System.Configuration.DefaultSettingValueAttribute("true")]
    [UserScopedSetting]
    public bool UpgradeRequired
    {
      get { return (bool)this["UpgradeRequired"]; }
      set { this["UpgradeRequired"] = value; }
    }

    
    [global::System.Configuration.DefaultSettingValueAttribute("c:\\temp\\")]
    [UserScopedSetting]
    public string WBVPath
    {
        get {return (string)this["WBVPath"]; }
        set { this["WBVPath"] = value; }
    }
    

    public void UpgradeIfRequired()
    {
      if (this.UpgradeRequired)
      {
        // The flag is cleared only after Upgrade, because Upgrade may bring in the earlier
        // version's stored value for it.
        this.Upgrade();
        this.UpgradeRequired = false;
        // Saving keeps the cleared flag, so later starts skip the upgrade.
        this.Save();        
      }
    }
  }
}
