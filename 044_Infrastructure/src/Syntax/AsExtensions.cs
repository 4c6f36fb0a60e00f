/*
 * Lets a transformation sit at the end of a call chain: As applies a function to one value, or
 * lazily to each element of a sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace Infrastructure.Syntax
{
    public static class AsExtensions
    {
        public static TTo As<TFrom, TTo>(this TFrom from, Func<TFrom, TTo> transformTo)
        {
            return transformTo(from);
        }

        [ContractAnnotation("transformTo:null=>stop")]
        public static IEnumerable<TTo> As<TFrom, TTo>(this IEnumerable<TFrom> from, Func<TFrom, TTo> transformTo)
        {
            return from.Select(x => transformTo(x));
        }

    }
}
