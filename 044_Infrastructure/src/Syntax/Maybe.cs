/*
 * Maybe<T> holds either one non-null value or nothing, and the default instance is Nothing. The
 * constructor, the implicit conversion and Maybe.AThing all reject null with
 * ArgumentNullException. A null becomes Nothing through AThingOrNull, AThingOrNothing and Take
 * instead. The extensions work against IAmMaybe<T>: each checks HasValue first and runs its
 * delegate only when a value is present. Otherwise they return Nothing, call a fallback or do
 * nothing. SelectMany enables LINQ query syntax over maybes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace Infrastructure.Syntax
{
    public readonly struct Maybe<T> : IAmMaybe<T>, IEquatable<Maybe<T>>
    {
        /// <summary>
        /// Equal to default(Maybe&lt;T&gt;), so any uninitialised Maybe compares equal to Nothing.
        /// </summary>
        public static readonly Maybe<T> Nothing = default;

        internal Maybe([NotNull] T value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            this.value = value;
            HasValue = true;
        }

        /// <summary>
        /// HasValue is not checked here, so on Nothing this returns default(T) rather than
        /// throwing.
        /// </summary>
        public T Value
        {
            get
            {
                return value;
            }
        }

        public bool HasValue { get; }

        /// <summary>
        /// Every T converts implicitly, so returning a null T where a Maybe&lt;T&gt; is expected
        /// throws; use AThingOrNull for values that may be null.
        /// </summary>
        public static implicit operator Maybe<T>(T value)
        {
            // ReSharper disable once AssignNullToNotNullAttribute
            return new Maybe<T>(value);
        }

        private readonly T value;

        #region equality

        public static bool operator ==(Maybe<T> left, Maybe<T> right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Maybe<T> left, Maybe<T> right)
        {
            return !left.Equals(right);
        }

        public bool Equals(Maybe<T> other)
        {
            return EqualityComparer<T>.Default.Equals(value, other.value) && HasValue.Equals(other.HasValue);
        }

        public override bool Equals(object obj)
        {
            return obj is Maybe<T> && Equals((Maybe<T>)obj);
        }

        public override int GetHashCode()
        {
            // The value hash is multiplied by 397 and XORed with the flag hash, so Nothing and a
            // held default value, such as 0, hash differently.
            return EqualityComparer<T>.Default.GetHashCode(value) * 397 ^ HasValue.GetHashCode();
        }

        public override string ToString()
        {
            return HasValue ? Value.ToString() : "Nothing";
        }
        #endregion
    }

    public static class Maybe
    {
        [NotNull]
        public static Maybe<T> AThing<T>([NotNull] T value)
        {
            return new Maybe<T>(value);
        }

        /// <summary>
        /// Unlike AThing, a null argument gives Nothing instead of an exception.
        /// </summary>
        [ContractAnnotation("value:null=>halt"), NotNull]
        public static Maybe<T> AThingOrNull<T>(T value) where T : class
        {
            return value == null ? Maybe<T>.Nothing : new Maybe<T>(value);
        }
    }

    public static class MaybeExtensions
    {
        /// <summary>
        /// Serves the query from a in m1 from b in f(a) select p(a, b). The result is wrapped with
        /// AThing, so a projector that returns null throws ArgumentNullException.
        /// </summary>
        public static Maybe<TOut> SelectMany<TIn, TJoint, TOut>(this IAmMaybe<TIn> maybe, Func<TIn, IAmMaybe<TJoint>> selector, Func<TIn, TJoint, TOut> projector)
            
        {
            if(maybe.HasValue == false)
                return Maybe<TOut>.Nothing;

            // ReSharper disable once PossibleNullReferenceException
            var joint = selector(maybe.Value);
            if(joint.HasValue == false)
                return Maybe<TOut>.Nothing;

            // ReSharper disable once PossibleNullReferenceException
            return Maybe.AThing(projector(maybe.Value, joint.Value));
        }

        [Pure, NotNull]
        public static Maybe<T> If<T>([NotNull] this IAmMaybe<T> maybe, [NotNull] Func<T, bool> condition)
        {
            if(maybe.HasValue == false || condition(maybe.Value) == false)
                return Maybe<T>.Nothing;

            return Maybe.AThing(maybe.Value);     // Can't use maybe, because we need a new instance of Maybe. 
        }

        public static void DoMaybe<T>([NotNull] this IAmMaybe<T> maybe, [NotNull] Action<T> execute)
        {
            if(maybe.HasValue == false)
                return;

            execute(maybe.Value);
        }

        /// <summary>
        /// A null from extract becomes Nothing; for example, person.Take(p =&gt; p.Address) is
        /// Nothing when Address is null.
        /// </summary>
        public static Maybe<TOut> Take<TOut, T>([NotNull] this IAmMaybe<T> maybe, [NotNull] Func<T, TOut> extract)
        {
            if(maybe.HasValue == false)
                return Maybe<TOut>.Nothing;

            return extract(maybe.Value).ForceAThingOrNothing();
        }

        public static Maybe<TOut> TakeMaybe<TOut, T>([NotNull] this IAmMaybe<T> maybe, [NotNull] Func<T, Maybe<TOut>> extract)
        {
            if(maybe.HasValue == false)
                return Maybe<TOut>.Nothing;

            return extract(maybe.Value);
        }

        /// <summary>
        /// fallback runs only for Nothing, so a default that is costly to build is not computed
        /// when a value is present.
        /// </summary>
        public static T Else<T>([NotNull] this IAmMaybe<T> maybe, [NotNull] Func<T> fallback)
        {
            if(maybe.HasValue == false)
                return fallback();

            return maybe.Value;
        }

        public static Maybe<T> OrMaybe<T>(this IAmMaybe<T> maybe, [NotNull] Func<Maybe<T>> fallback)
        {
            if(maybe.HasValue == false)
                return fallback();

            return Maybe.AThing(maybe.Value);
        }
        
        public static Maybe<T> AThingOrNothing<T>(this T target) 
            where T : class
        {
            return target == null ? Maybe<T>.Nothing : target.ForceAThingOrNothing();
        }

        [NotNull]
        public static Maybe<T> FirstOrNothing<T>([NotNull] this IEnumerable<T> collection, [NotNull] Func<T, bool> condition)
        {
            // Only the first match is wrapped with AThing, and Nothing is returned when there is
            // no match. A first match that is null makes AThing throw.
            var maybeitem = collection.Where(x => condition(x)).Select(x => Maybe.AThing(x)).DefaultIfEmpty(Maybe<T>.Nothing).First();
            return maybeitem;
        }

        // takes a collection and the lambda for deriving a mayber member of the collection element, and the transformation to the destination collection element
        public static IEnumerable<TOut> SelectValid<TOut, T, TIn>([NotNull] this IEnumerable<TIn> collection, [NotNull] Func<TIn, Maybe<T>> getMaybeMember, 
            [NotNull] Func<TIn, T, TOut> transform)
        {
            // getMaybeMember is called once per element, and elements whose member is Nothing are
            // dropped. For members [a, Nothing, c] the results come from the first and third
            // elements. The query is deferred until it is enumerated.
            return from source in collection
                   select new { Source = source, SourceMember = getMaybeMember(source) } into x
                   where x.SourceMember.HasValue
                   select transform(x.Source, x.SourceMember.Value);
        }

        /// <summary>
        /// Does the null check for an unconstrained T so that Take accepts value types. For a
        /// non-nullable value type the check is always false.
        /// </summary>
        [Pure, ContractAnnotation("target:null=>halt"), NotNull]
        private static Maybe<T> ForceAThingOrNothing<T>(this T target)
        {
            return target == null ? Maybe<T>.Nothing : new Maybe<T>(target);
        }
    }
}
