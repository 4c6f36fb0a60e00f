/*
 * Either holds a success value or an error, marked by hasValue, and reading the side that is not
 * held throws InvalidOperationException. Instances are made through the constructors, the implicit
 * conversions or the static Either factory. Equality and hashing combine the flag with both stored
 * fields.
 */
using System;
using System.Collections.Generic;

namespace Infrastructure.Syntax
{
    public readonly struct Either<TValue, TError> : IEquatable<Either<TValue, TError>>
    {
        private readonly TValue value;
        private readonly TError error;
        /// <summary>
        /// This is false for default(Either), so an uninitialised instance reads as an error
        /// holding default(TError).
        /// </summary>
        private readonly bool hasValue;

        public Either(TValue value)
        {
            this.value = value;
            hasValue = true;
            error = default;
        }

        public Either(TError error)
        {
            this.error = error;
            hasValue = false;
            value = default;
        }

        public TValue Value
        {
            get
            {
                if (!HasValue)
                    throw new InvalidOperationException("The Value is not set.");
                return value;
            }
        }

        public TError Error
        {
            get
            {
                if (HasValue)
                    throw new InvalidOperationException("The Error is not set.");
                return error;
            }
        }

        public bool HasValue => hasValue;

        /// <summary>
        /// Lets a method declared to return Either simply return a TValue or a TError. When both
        /// type arguments are the same type, use Either.Value or Either.Error to pick the side.
        /// </summary>
        public static implicit operator Either<TValue, TError>(TValue value)
        {
            return new Either<TValue, TError>(value);
        }

        public static implicit operator Either<TValue, TError>(TError error)
        {
            return new Either<TValue, TError>(error);
        }

        public static bool operator ==(Either<TValue, TError> left, Either<TValue, TError> right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Either<TValue, TError> left, Either<TValue, TError> right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// Compares the flag and both fields. The side not held is always default, so this amounts
        /// to comparing the held side.
        /// </summary>
        public bool Equals(Either<TValue, TError> other)
        {
            return HasValue.Equals(other.HasValue)
                   && EqualityComparer<TValue>.Default.Equals(value, other.value)
                   && EqualityComparer<TError>.Default.Equals(error, other.error);
        }

        public override bool Equals(object other)
        {
            return other is Either<TValue, TError> && Equals((Either<TValue, TError>)other);
        }

        /// <summary>
        /// Starts at 17 and folds in the flag, value and error with multiplier 23; unchecked lets
        /// the products wrap on overflow.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = 17;
                hashCode = hashCode * 23 + HasValue.GetHashCode();
                hashCode = hashCode * 23 + EqualityComparer<TValue>.Default.GetHashCode(value);
                hashCode = hashCode * 23 + EqualityComparer<TError>.Default.GetHashCode(error);
                return hashCode;
            }
        }

        /// <summary>
        /// Prints the held side. A null value or error makes this throw NullReferenceException.
        /// </summary>
        public override string ToString()
        {
            if (HasValue == false)
            {
                return Error.ToString();
            }
            return Value.ToString();
        }
    }

    public static class Either
    {
        public static Either<TValue, TError> Value<TValue, TError>(TValue value)
        {
            return new Either<TValue, TError>(value);
        }

        public static Either<TValue, TError> Error<TValue, TError>(TError error)
        {
            return new Either<TValue, TError>(error);
        }
    }
}
