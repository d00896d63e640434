namespace QuareTix.Lm
{
    /// <summary>
    /// Which fields of the registration form hold valid values
    /// </summary>
    internal class ValidUserData
    {
        public bool Email { get; set; }
        public bool Snr { get; set; }
        public bool Name { get; set; }
    }
}
