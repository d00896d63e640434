/*
 * Parses text into Maybe<int>, giving None whenever int.TryParse fails on null, non-numeric or
 * out-of-range text, and tests parity. IsOdd checks for a nonzero remainder, so -3 (remainder -1)
 * counts as odd.
 */
using QuareTix.MeteoSyn.Api.Infrastructure;

namespace QuareTix.MeteoSyn.Api.Helper
{
    public static class Int
    {
        public static Maybe<int> Parse(string s)
        {
            return int.TryParse(s, out var i) ? Maybe.Some(i) : Maybe<int>.None;
        }

        public static bool IsOdd(int i)
        {
            return i % 2 != 0;
        }

        public static bool IsEven(int i)
        {
            return i % 2 == 0;
        }
    }
}
