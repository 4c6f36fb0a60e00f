namespace Infrastructure.Extensions
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Linq;

  /// <summary>Inspired by http://msdn.microsoft.com/en-us/library/ee461504.aspx</summary>
  public static class ValidationExtensions
  {
    /// <summary>Throws an argument null exception if this object is null</summary>
    /// <typeparam name="TObject"></typeparam>
    /// <param name="nullableObject"></param>
    /// <param name="name">The name of the argument</param>
    [DebuggerStepThrough]
    public static void ThrowIfNull<TObject>(this TObject nullableObject, string name)
      where TObject : class
    {
      // The class constraint makes this a reference comparison, so an overloaded == on TObject is
      // never called here.
      if (null == nullableObject)
        throw new ArgumentNullException(name);
    }

    /// <summary>Throws an argument null exception if this object is null, in debug builds only</summary>
    /// <typeparam name="TObject"></typeparam>
    /// <param name="nullableObject"></param>
    /// <param name="name">The name of the argument</param>
    [Conditional("DEBUG")]
    [DebuggerStepThrough]
    public static void DebugThrowIfNull<TObject>(this TObject nullableObject, string name)
      where TObject : class
    {
      // Because of Conditional("DEBUG"), callers built without DEBUG drop the whole call, and the
      // argument expressions are not evaluated either.
      ThrowIfNull(nullableObject, name);
    }

    /// <summary>Throws an argument null exception if this struct is null</summary>
    /// <typeparam name="TValue"></typeparam>
    /// <param name="nullableObject"></param>
    /// <param name="name">The name of the argument</param>
    [DebuggerStepThrough]
    public static void ThrowIfNull<TValue>(this TValue? nullableObject, string name)
      where TValue : struct
    {
      // This overload exists because the class constraint above does not accept Nullable<T>. A
      // nullable with no value throws ArgumentNullException just as a null reference does.
      if (!nullableObject.HasValue)
        throw new ArgumentNullException(name);
    }

    /// <summary>Throws an argument null exception if this struct is null, in debug builds only</summary>
    /// <typeparam name="TValue"></typeparam>
    /// <param name="nullableObject"></param>
    /// <param name="name">The name of the argument</param>
    [Conditional("DEBUG")]
    [DebuggerStepThrough]
    public static void DebugThrowIfNull<TValue>(this TValue? nullableObject, string name)
      where TValue : struct
    {
      ThrowIfNull(nullableObject, name);
    }

    /// <summary>Throws an argument exception if this object is not of the expected type</summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="argument"></param>
    /// <param name="name"></param>
    [DebuggerStepThrough]
    public static void ThrowIfNotType<T>(this object argument, string name)
    {
      // The is-test is false for null, so a null argument throws ArgumentException here rather
      // than ArgumentNullException.
      if (!(argument is T))
        throw new ArgumentException("'" + name + "' is not of expected type '" + typeof(T).Name + "'", name);
    }

    /// <summary>Throws an invalid operation exception if the dictionary key already exists, in debug builds only</summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    /// <param name="dictionary"></param>
    /// <param name="key"></param>
    /// <param name="value"></param>
    [Conditional("DEBUG")]
    [DebuggerStepThrough]
    public static void DebugThrowOnDuplicateKey<TKey, TValue>(IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
      where TValue : class
    {
      // Re-adding a key with an equal value passes. A key already mapped to null always throws,
      // even when the new value is also null. This method is not an extension and takes the
      // dictionary explicitly.
      if (dictionary.TryGetValue(key, out var existingValue))
        if (null == existingValue)
          throw new InvalidOperationException($"Key '{key}' already exists but is mapped to a null value: 'null', '{value}'");
        else if (!existingValue.Equals(value))
          throw new InvalidOperationException($"Key '{key}' already exists but the values are different: '{existingValue}', '{value}'");
    }
    /// <summary>Throws an argument exception if the list is null or empty</summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <param name="name"></param>
    [DebuggerStepThrough]
    public static void ThrowIfNullOrEmpty<T>(this IEnumerable<T> list, string name)
    {
      // Null and empty are both reported as ArgumentException. Any() stops after the first item,
      // so a lazy sequence is only partly enumerated.
      if (null == list || !list.Any())
        throw new ArgumentException("The list didn't contain any items", name);
    }

    /// <summary>Throws an argument exception if the string is null or empty</summary>
    /// <param name="s"></param>
    /// <param name="name"></param>
    [DebuggerStepThrough]
    public static void ThrowIfNullOrEmpty(this string s, string name)
    {
      // Null and empty get different messages so the cause is visible. A whitespace-only string
      // passes.
      if (null == s)
        throw new ArgumentException("'" + name + "' is null ", name);

      if (s.Length == 0)
        throw new ArgumentException("'" + name + "' is empty ", name);
    }

    /// <summary>Throws an argument exception if the string is null or empty in debug builds only</summary>
    /// <param name="s"></param>
    /// <param name="name"></param>
    [Conditional("DEBUG")]
    [DebuggerStepThrough]
    public static void DebugThrowIfNullOrEmpty(this string s, string name)
    {
      ThrowIfNullOrEmpty(s, name);
    }

    /// <summary>Throws an argument exception if the list contains any null items</summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <param name="name"></param>
    [DebuggerStepThrough]
    public static void ThrowIfAnyNulls<T>(this IEnumerable<T> list, string name)
      where T : class
    {
      {
        // A null list fails inside Any() with ArgumentNullException, not with this message.
        if (list.Any(i => null == i))
          throw new ArgumentException("The list contained a null item", name);
      }
    }

    /// <summary>Throws an argument exception if the list contains any null items in debug builds only</summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <param name="name"></param>
    [Conditional("DEBUG")]
    [DebuggerStepThrough]
    public static void DebugThrowIfAnyNulls<T>(this IEnumerable<T> list, string name)
      where T : class
    {
      if (GaltenixInfo.DebugBuild())
        if (list.Any(i => null == i))
          throw new ArgumentException("The list contained a null item");
    }

    /// <summary>Throws an argument exception if the list is not distinct</summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <param name="name"></param>
    [DebuggerStepThrough]
    public static void ThrowIfNotDistinct<T>(this IEnumerable<T> list, string name)
    {
      {
        // The source is enumerated twice, so it must be re-enumerable. Items are compared with
        // default equality: {1, 2, 2} gives 3 against 2 and throws.
        if (list.Count() != list.Distinct().Count())
          throw new ArgumentException("This list should be made distinct.", name);
      }
    }

    /// <summary>Throws an argument exception if the values are not sequential</summary>
    /// <param name="integers"></param>
    /// <param name="name"></param>
    [DebuggerStepThrough]
    public static void ThrowIfNotSequential(this IEnumerable<int> integers, string name)
    {
      // The input is materialised once before the check.
      if (!integers.ToArray().IsSequential())
        throw new ArgumentException("The values must be sequential", name);
    }

    /// <summary>Throws an argument exception if the value is negative</summary>
    /// <param name="value"></param>
    /// <param name="name"></param>
    [DebuggerStepThrough]
    public static void ThrowIfNegative(this int value, string name)
    {
      if (value.IsNegative())
        throw new ArgumentException("Value should not be negative", name);
    }

    /// <summary>Throws an argument exception if the value is negative</summary>
    /// <param name="value"></param>
    /// <param name="name"></param>
    [DebuggerStepThrough]
    public static void ThrowIfNegative(this long value, string name)
    {
      if (value < 0L)
        throw new ArgumentException("Value should not be negative", name);
    }

    /// <summary>Throws an argument exception if the value is negative in debug builds only</summary>
    /// <param name="value"></param>
    /// <param name="name"></param>
    [Conditional("DEBUG")]
    [DebuggerStepThrough]
    public static void DebugThrowIfNegative(this int value, string name)
    {
      if (value.IsNegative())
        throw new ArgumentException("Value should not be negative", name);
    }

    /// <summary>Throws an argument exception if the value is greater than the limit</summary>
    /// <param name="value"></param>
    /// <param name="name"></param>
    [DebuggerStepThrough]
    public static void ThrowIfGreaterThan(this int value, int limit, string name)
    {
      // The limit is inclusive: value 5 with limit 5 passes, and 6 throws.
      if (value > limit)
        throw new ArgumentException($"Value of {value} larger than limit '{limit}", name);
    }

  }
}
