/*
 * Declares a ReactiveUI view model with no properties, commands or state.
 */
namespace QuareTix.MeteoSyn
{
  using ReactiveUI;

  public class ImportViewModel : ReactiveObject
  {
    public ImportViewModel()
    {
    }
  }
}
