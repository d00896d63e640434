/*
 * Offers Some and None factories for the Maybe<T> type twice, through F and through Maybe, and
 * both only forward to Maybe<T>. None is an empty struct whose Default instance is shared.
 */
namespace QuareTix.MeteoSyn.Api.Infrastructure
{
    public static class F
    {
        public static Maybe<T> Some<T>(T value)
        {
            return Maybe.Some(value);
        }

        public static Maybe<T> None<T>()
        {
            return Maybe<T>.None;
        }
    }

    public struct None
    {
        internal static readonly None Default = default;
    }


    public static class Maybe
    {
        public static Maybe<T> Some<T>(T value)
        {
            return Maybe<T>.Some(value);
        }

        public static Maybe<T> None<T>()
        {
            return Maybe<T>.None;
        }
    }
}
