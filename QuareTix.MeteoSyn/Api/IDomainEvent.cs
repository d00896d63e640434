namespace QuareTix.MeteoSyn.Api
{
    /// <summary>
    /// Marks the classes that DomainEvents raises and Handles&lt;T&gt; receives.
    /// </summary>
    public interface IDomainEvent
    {
    }
}
