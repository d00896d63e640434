/*
 * Six read-only flags report support for German, English, French, Spanish, Italian and Polish.
 */
namespace QuareTix.Common
{
  public interface ILanguage
  {
    bool HasGermanLanguage { get; }

    bool HasEnglishLanguage { get; }

    bool HasFrenchLanguage { get; }

    bool HasSpanishLanguage { get; }

    bool HasItalianLanguage { get; }

    bool HasPolishLanguage { get; }
  }
}
