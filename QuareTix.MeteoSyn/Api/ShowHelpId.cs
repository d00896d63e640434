/*
 * Two domain events, each carrying only a help identifier string.
 */
namespace QuareTix.MeteoSyn.Api
{
  public class ShowHelpId : IDomainEvent
  {
    public string Id { get; set; }
  }

  public class SetHelpId : IDomainEvent
  {
    public string Id { get; set; }
  }

}
