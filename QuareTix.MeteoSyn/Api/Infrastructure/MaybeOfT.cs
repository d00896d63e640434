/*
 * A value that may be missing. new Maybe<T>() and default are None; T and None convert to it
 * implicitly.
 */
using System;

namespace QuareTix.MeteoSyn.Api.Infrastructure
{
    public struct Maybe<T>
    {
        private readonly T _value;

        public static readonly Maybe<T> None = new Maybe<T>();

        private Maybe(T value)
        {
            _value = value;
            HasValue = true;
        }

        public bool HasValue { get; }

        /// <summary>
        /// Throws on None.
        /// </summary>
        public T Value
        {
            get
            {
                if (!HasValue)
                    throw new InvalidOperationException("Maybe has no value.");
                return _value;
            }
        }

        public static Maybe<T> Some(T value)
        {
            return new Maybe<T>(value);
        }

        public TR Match<TR>(Func<TR> none, Func<T, TR> some)
        {
            return HasValue ? some(_value) : none();
        }

        public T ValueOrDefault(T defaultValue)
        {
            return HasValue ? _value : defaultValue;
        }

        public void IfSome(Action<T> action)
        {
            if (HasValue)
                action(_value);
        }

        public static implicit operator Maybe<T>(T value)
        {
            return new Maybe<T>(value);
        }

        public static implicit operator Maybe<T>(None none)
        {
            return None;
        }
    }
}
