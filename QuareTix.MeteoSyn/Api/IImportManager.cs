/*
 * Import contract: converts a file through its ClimaConverter, exposing a display text, an
 * extension filter and a settable message.
 */
using System;

namespace QuareTix.MeteoSyn.Api
{
    public interface IImportManager
    {
        IClimaConverter ClimaConverter { get; }
        string DisplayText { get; }
        string ExtensionFilter { get; }

        string Message { get; set; }

        bool Convert(string file);
    }
}
