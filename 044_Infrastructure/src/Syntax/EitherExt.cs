/*
 * Combinators over Either that pass an error through untouched and run the supplied function only
 * on a value. OnSuccess and Select map the value, and OnFailure runs an action on the error. The
 * Match overloads collapse either side into one result. SelectEither and SelectMany chain a second
 * step that returns its own Either. Select and SelectMany make Either usable in LINQ query syntax.
 * Chained errors are nested as Either<TError, TErrorOut> so the caller can tell which step failed.
 */
using System;

namespace Infrastructure.Syntax
{
    public static class EitherExt
    {
        /// <summary>
        /// For a value 4 and handleValue x =&gt; x * 2 the result holds 8; an error is copied into
        /// the new Either unchanged.
        /// </summary>
        public static Either<TRes, TError> OnSuccess<TValue, TError, TRes>(this Either<TValue, TError> either, Func<TValue, TRes> handleValue)
        {
            if (either.HasValue == false)
                return (Either<TRes, TError>)either.Error;
            return (Either<TRes, TError>)handleValue(either.Value);
        }

        public static void OnFailure<TValue, TError>(this Either<TValue, TError> either, Action<TError> handleError)
        {
            if (either.HasValue == false)
            {
                handleError(either.Error);
            }
        }

        // Select() enables: from value in either select xyz
        public static Either<TValueOut, TError> Select<TError, TValueIn, TValueOut>(this Either<TValueIn, TError> self, Func<TValueIn, TValueOut> selector)
        {
            if (self.HasValue == false)
                return new Either<TValueOut, TError>(self.Error);

            return (Either<TValueOut, TError>)selector(self.Value);
        }

        /// <summary>
        /// Errors from the two steps stay apart: an error from the source becomes the value side of
        /// the inner Either, and an error from selector becomes its error side.
        /// </summary>
        public static Either<TValueOut, Either<TError, TErrorOut>> SelectEither<TError, TErrorOut, TValueIn, TValueOut>(this Either<TValueIn, TError> self,
            Func<TValueIn, Either<TValueOut, TErrorOut>> selector)
        {
            if (self.HasValue == false)
                return (Either<TValueOut, Either<TError, TErrorOut>>)new Either<TError, TErrorOut>(self.Error);

            var res = selector(self.Value);
            if (res.HasValue == false)
                return (Either<TValueOut, Either<TError, TErrorOut>>)new Either<TError, TErrorOut>(res.Error);

            return new Either<TValueOut, Either<TError, TErrorOut>>(res.Value);
        }

        /// <summary>
        /// The query from a in e1 from b in f(a) select p(a, b) arrives here. projector runs only
        /// when both e1 and f(a) hold values, and it receives both of them.
        /// </summary>
        public static Either<TValueOut, Either<TError, TErrorJoint>> SelectMany<TError, TValueIn, TValueJoint, TErrorJoint, TValueOut>(
            this Either<TValueIn, TError> self,
            Func<TValueIn, Either<TValueJoint, TErrorJoint>> selector,
            Func<TValueIn, TValueJoint, TValueOut> projector)
        {
            if (self.HasValue == false)
                return (Either<TValueOut, Either<TError, TErrorJoint>>)new Either<TError, TErrorJoint>(self.Error);

            var res = selector(self.Value);
            if (res.HasValue == false)
                return (Either<TValueOut, Either<TError, TErrorJoint>>)new Either<TError, TErrorJoint>(res.Error);

            return (Either<TValueOut, Either<TError, TErrorJoint>>)projector(self.Value, res.Value);
        }

        public static TOut Match<TOut, TValue, TError>(this Either<TValue, TError> self, Func<TValue, TOut> matchValue,
            Func<TError, TOut> matchError)
        {
            if (self.HasValue == false)
            {
                return matchError(self.Error);
            }
            return matchValue(self.Value);
        }

        /// <summary>
        /// Without an error handler, an error yields default(TOut), which is null for reference
        /// types.
        /// </summary>
        public static TOut Match<TOut, TValue, TError>(this Either<TValue, TError> self, Func<TValue, TOut> matchValue)
        {
            if (self.HasValue == false)
            {
                return default;
            }
            return matchValue(self.Value);
        }

        /// <summary>
        /// The mirror of the overload above: a value yields default(TOut).
        /// </summary>
        public static TOut Match<TOut, TValue, TError>(this Either<TValue, TError> self, Func<TError, TOut> matchError)
        {
            if (self.HasValue == false)
            {
                return matchError(self.Error);
            }
            return default;
        }
    }
}
