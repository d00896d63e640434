namespace QuareTix.MeteoSyn
{
    /// <summary>
    /// Asks for the e-mail address and API key of the Solcast download: the same fields as the NREL
    /// download's form; the caller sets the title.
    /// </summary>
    public class SolcastCredentialsForm : NRELCredentialsForm
    {
    }
}
