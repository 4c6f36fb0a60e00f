namespace Infrastructure.Syntax;

using System;
using System.Collections.Generic;
using System.Linq;

public static class Extensions
{
  /// <summary>
  /// Transforms <paramref name="from">an object of type <typeparamref name="TFrom"/></paramref> to {<typeparamref name="TTo"/>}, via <paramref name="transformTo">transform from {<typeparamref name="TFrom"/>} to {<typeparamref name="TTo"/>}</paramref>
  /// </summary>
  /// <param name="from">The obj.</param>
  /// <param name="transformTo">The transform.</param>
  /// <returns></returns>
  public static TTo As<TFrom, TTo>(this TFrom from, Func<TFrom, TTo> transformTo)
  {
    return transformTo.Invoke(from);
  }

  /// <summary>
  /// Lazy: transformTo runs per element only when the result is enumerated, and again on each
  /// enumeration.
  /// </summary>
  public static IEnumerable<TTo> As<TFrom, TTo>(this IEnumerable<TFrom> from, Func<TFrom, TTo> transformTo)
  {
    return from.Select(x => transformTo.Invoke(x));
  }

  /// <summary>
  /// Wraps a single item as a one-element sequence; a null item still yields one null element.
  /// </summary>
  public static IEnumerable<T> Yield<T>(this T item)
  {
    yield return item;
  }
}
