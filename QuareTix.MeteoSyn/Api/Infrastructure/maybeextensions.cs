/*
 * Converts nullable values, strings and sequences into Maybe<T> and chains Maybe computations.
 * Each chaining step short-circuits to None as soon as an input is None.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuareTix.MeteoSyn.Api.Infrastructure
{
    public static class MaybeExtensions
    {
        public static Maybe<T> ToMaybe<T>(this T value) where T : class
        {
            return value == null ? Maybe<T>.None : Maybe.Some(value);
        }

        public static Maybe<T> ToMaybe<T>(this T? nullable) where T : struct
        {
            return nullable.HasValue ? Maybe.Some(nullable.Value) : Maybe<T>.None;
        }

        /// <summary>
        /// Null and "" give None, but whitespace such as " " stays Some.
        /// </summary>
        public static Maybe<string> NoneIfEmpty(this string s)
        {
            return string.IsNullOrEmpty(s) ? Maybe<string>.None : Maybe.Some(s);
        }

        public static Maybe<T> FirstOrNone<T>(this IEnumerable<T> self) where T : class
        {
            // An empty sequence and a sequence whose first element is null both give None, even
            // when later elements are non-null.
            return self.FirstOrDefault().ToMaybe();
        }

        public static Maybe<T> FirstOrNone<T>(this IEnumerable<T?> self) where T : struct
        {
            return self.FirstOrDefault().ToMaybe();
        }

        public static Maybe<B> Bind<A, B>(this Maybe<A> a, Func<A, Maybe<B>> func)
        {
            return a.HasValue ? func(a.Value) : Maybe<B>.None;
        }

        // C# query expression syntax requires this to compose Maybe with LINQ expressions
        public static Maybe<C> SelectMany<A, B, C>(this Maybe<A> a, Func<A, Maybe<B>> func, Func<A, B, C> select)
        {
            // For example, Some(2) and a func giving Some(3), with select (a, b) => a + b, yield
            // Some(5); None at either step yields None.
            return a.Bind(aval => func(aval).Bind(bval => Maybe.Some(select(aval, bval))));
        }

        internal static bool IsSome<T>(this Maybe<T> @this)
        {
            return @this.Match(() => false, _ => true);
        }
    }
}
