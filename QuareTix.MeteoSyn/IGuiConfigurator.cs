namespace QuareTix.Common
{
    /// <summary>
    /// What a configurator of the controls' look is (GuiConfigurator implements it); it has no members.
    /// </summary>
    public interface IGuiConfigurator
    {
    }
}
