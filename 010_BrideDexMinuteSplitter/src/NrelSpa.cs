namespace BrideDex.MinuteSplitter
{
    /// <summary>
    /// Chosen when ConfigInfo.UseNrelSpa is set. The NREL solar position algorithm itself is not
    /// part of this code base; until it is, the positions come from DIN 5034.
    /// </summary>
    class NrelSpa : Din5034
    {
        public NrelSpa(LocationInfo locInfo) : base(locInfo)
        {
        }
    }
}
