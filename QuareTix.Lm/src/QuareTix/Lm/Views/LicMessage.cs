namespace QuareTix.Lm.Views
{
    /// <summary>
    /// A message of the message view: Level 0 = information, 1 = error
    /// </summary>
    internal class LicMessage
    {
        public int Level { get; set; }
        public string Message { get; set; } = string.Empty;
        public string Detail { get; set; } = string.Empty;
    }
}
