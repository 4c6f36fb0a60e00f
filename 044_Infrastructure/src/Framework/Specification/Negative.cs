/*
 * Inverts a specification by wrapping its predicate body in a logical Not. It keeps the original
 * parameters, so the result is still one lambda over T.
 */
using System;
using System.Linq.Expressions;

namespace Infrastructure.Framework.Specification
{
    internal class Negative<T> : Specification<T>
    {
        internal Negative(Specification<T> rule)
        {
            Predicate = 
                Expression
                    .Lambda<Func<T,bool>>(
                        Expression.Not(rule.Predicate.Body),
                        rule.Predicate.Parameters);
        }
    }
}
