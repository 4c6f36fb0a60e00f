/*
 * Argument guards written as extension calls. Each throws when the argument is null and otherwise
 * returns it; the sequence variants return it as an IList. A sequence that already implements
 * IList<T> comes back as the same object. Any other sequence is enumerated once into a new list,
 * so a deferred query runs at the check.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JetBrains.Annotations;

namespace Infrastructure.Syntax
{
    public static class ArgumentCheckExtensions
    {
        [ContractAnnotation("argument:null => halt"), ItemCanBeNull]
        public static IList<T> EnumeratedAndVerified<T>([NotNull] this IEnumerable<T> argument, string argumentName)
        {
            if (argument == null)
                throw new ArgumentNullException(argumentName);

            return argument as IList<T> ?? argument.ToList();
        }

        [ContractAnnotation("argument:null => halt"), ItemCanBeNull]
        public static IList<T> EnumeratedAndVerified<T>([NotNull] this IEnumerable<T> argument)
        {
            // Without an argument name, the null case throws NoNullAllowedException instead.
            if (argument == null)
                throw new NoNullAllowedException();

            return argument as IList<T> ?? argument.ToList();
        }

        public static T Verified<T>(this T argument, string argumentName)
            where T : class
        {
            if (argument == null)
                throw new ArgumentNullException(argumentName);

            return argument;
        }

    }
}
