/*
 * Parses text into Maybe<double>, giving None whenever double.TryParse fails on null, empty or
 * non-numeric text.
 */
using System;
using System.Globalization;
using QuareTix.MeteoSyn.Api.Infrastructure;

namespace QuareTix.MeteoSyn.Api.Helper
{
    public static class Double
    {
        public static Maybe<double> Parse(string s, IFormatProvider provider)
        {
            return double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, provider, out var d) ? Maybe.Some(d) : Maybe<double>.None;
        }
    }
}
