namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// Asks for the API key of the SolarAnywhere download: the NREL download's form without its
    /// e-mail row; the caller sets the title, shows it as a dialog and stores what was entered.
    /// </summary>
    public class SolarAnywhereCredentialsForm : NRELCredentialsForm
    {
        public SolarAnywhereCredentialsForm() : base(false)
        {
        }

        public void SetApiKey(string apiKey)
        {
            SetCredentials("", apiKey);
        }
    }
}
