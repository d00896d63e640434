/*
 * Holds a single language tag string that can be read and written.
 */
namespace QuareTix.Common
{
  public interface IIniLanguage
  {
    string LanguageTag { get; set; }
  }
}
