/*
 * Builds type switches fluently: Case and CaseDefault calls register delegates and return the
 * builder, and a Switch call then picks one delegate and runs it. The three builders differ only
 * in what their delegates take and return, and all of them use SimpleTypeSwitchMatching.Find to
 * choose. A builder starts with no default case, so a type no case names throws
 * NotSupportedException until CaseDefault is called. The caller string only goes into that
 * exception's message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Infrastructure.Helpers
{
    /// <summary>
    /// Runs the action of the first case whose type matches the switched type (the exact type, or
    /// with SimpleTypeSwitchMatchBehavior.Implements any type it derives from or implements); the
    /// default case runs when none matches.
    /// </summary>
    public class SimpleTypeSwitch
    {
        /// <summary>
        /// Kept in registration order; if a type is registered twice, the first registration wins.
        /// </summary>
        private readonly List<KeyValuePair<Type, Action>> cases = new List<KeyValuePair<Type, Action>>();
        private Action defaultCase;

        public SimpleTypeSwitch Case<T>(Action action)
        {
            cases.Add(new KeyValuePair<Type, Action>(typeof(T), action));
            return this;
        }

        public SimpleTypeSwitch CaseDefault(Action action)
        {
            defaultCase = action;
            return this;
        }

        /// <summary>
        /// An empty default case: a type no case names changes nothing.
        /// </summary>
        public SimpleTypeSwitch CaseDefault() => CaseDefault(() => { });

        /// <summary>
        /// Restores the starting state, in which an unmatched type throws.
        /// </summary>
        public SimpleTypeSwitch CaseDefaultFail()
        {
            defaultCase = null;
            return this;
        }

        public void Switch<T>(string caller) => Switch(typeof(T), caller);

        /// <summary>
        /// Overloads that take a caller always match exactly, never with Implements.
        /// </summary>
        public void Switch(Type type, string caller) => SimpleTypeSwitchMatching.Find(cases, type, SimpleTypeSwitchMatchBehavior.Normal, defaultCase, caller)();

        public void Switch<T>(SimpleTypeSwitchMatchBehavior behavior = SimpleTypeSwitchMatchBehavior.Normal) => Switch(typeof(T), behavior);

        public void Switch(Type type, SimpleTypeSwitchMatchBehavior behavior = SimpleTypeSwitchMatchBehavior.Normal) =>
            SimpleTypeSwitchMatching.Find(cases, type, behavior, defaultCase)();
    }

    /// <summary>
    /// A type switch that gives a result.
    /// </summary>
    public class SimpleTypeSwitch<TResult>
    {
        private readonly List<KeyValuePair<Type, Func<TResult>>> cases = new List<KeyValuePair<Type, Func<TResult>>>();
        private Func<TResult> defaultCase;

        public SimpleTypeSwitch<TResult> Case<T>(Func<TResult> func)
        {
            cases.Add(new KeyValuePair<Type, Func<TResult>>(typeof(T), func));
            return this;
        }

        public SimpleTypeSwitch<TResult> CaseDefault(Func<TResult> func)
        {
            defaultCase = func;
            return this;
        }

        /// <summary>
        /// The value is captured once, so every unmatched switch returns that same value.
        /// </summary>
        public SimpleTypeSwitch<TResult> CaseDefault(TResult value) => CaseDefault(() => value);

        public SimpleTypeSwitch<TResult> CaseDefaultFail()
        {
            defaultCase = null;
            return this;
        }

        public TResult Switch<T>(string caller) => Switch(typeof(T), caller);

        public TResult Switch(Type type, string caller) => SimpleTypeSwitchMatching.Find(cases, type, SimpleTypeSwitchMatchBehavior.Normal, defaultCase, caller)();

        public TResult Switch<T>(SimpleTypeSwitchMatchBehavior behavior = SimpleTypeSwitchMatchBehavior.Normal) => Switch(typeof(T), behavior);

        public TResult Switch(Type type, SimpleTypeSwitchMatchBehavior behavior = SimpleTypeSwitchMatchBehavior.Normal) =>
            SimpleTypeSwitchMatching.Find(cases, type, behavior, defaultCase)();
    }

    /// <summary>
    /// A type switch on a value: each case gets the value as its own type.
    /// </summary>
    public class SimpleTypeSwitch<TBase, TResult>
    {
        private readonly List<KeyValuePair<Type, Func<TBase, TResult>>> cases = new List<KeyValuePair<Type, Func<TBase, TResult>>>();
        private Func<TBase, TResult> defaultCase;

        public SimpleTypeSwitch<TBase, TResult> Case<T>(Func<T, TResult> func) where T : TBase
        {
            // The wrapper casts back to T. The cast holds because a case is chosen only when the
            // runtime type is T or, with Implements, derives from or implements it.
            cases.Add(new KeyValuePair<Type, Func<TBase, TResult>>(typeof(T), value => func((T)value)));
            return this;
        }

        public SimpleTypeSwitch<TBase, TResult> CaseDefault(Func<TBase, TResult> func)
        {
            defaultCase = func;
            return this;
        }

        public SimpleTypeSwitch<TBase, TResult> CaseDefaultFail()
        {
            defaultCase = null;
            return this;
        }

        public TResult Switch(TBase value, SimpleTypeSwitchMatchBehavior behavior = SimpleTypeSwitchMatchBehavior.Normal)
        {
            // Null has no runtime type to match, so it is rejected before any lookup.
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            // The value's runtime type picks the case, not TBase. Under Normal behavior, a
            // subclass of a case's type falls to the default.
            return SimpleTypeSwitchMatching.Find(cases, value.GetType(), behavior, defaultCase)(value);
        }

        public TResult Switch(TBase value, string caller)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            return SimpleTypeSwitchMatching.Find(cases, value.GetType(), SimpleTypeSwitchMatchBehavior.Normal, defaultCase, caller)(value);
        }
    }

    internal static class SimpleTypeSwitchMatching
    {
        internal static TCase Find<TCase>(IEnumerable<KeyValuePair<Type, TCase>> cases, Type type, SimpleTypeSwitchMatchBehavior behavior, TCase defaultCase, string caller = null)
            where TCase : class
        {
            // The exact pass runs first even under Implements, so an exact case beats an earlier
            // base-type case. A missing match is the default KeyValuePair, whose Value is null, so
            // a case registered with a null delegate also counts as no match.
            var match = cases.FirstOrDefault(c => c.Key == type);
            if (match.Value == null && behavior == SimpleTypeSwitchMatchBehavior.Implements)
                match = cases.FirstOrDefault(c => c.Key.IsAssignableFrom(type));
            var result = match.Value ?? defaultCase;
            if (result == null)
                throw new NotSupportedException($"No case for type {type}" + (caller == null ? "." : $" in {caller}."));
            return result;
        }
    }
}
