/*
 * Joins two specifications into one predicate with a caller-supplied merge function. The
 * right-hand body is rebound onto the left-hand parameters, and the merged body is wrapped in a
 * lambda over those same parameters.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Infrastructure.Framework.Specification
{
    internal class CompositeRule<T> : Specification<T>
    {
        internal CompositeRule(
            Specification<T> lhs
            ,Specification<T> rhs
            ,Func<Expression, Expression, Expression> merge
            )
        {
            // Parameters are paired by position: the right rule's i-th parameter maps to the left
            // rule's i-th one. Without this, the merged lambda would refer to a parameter it does
            // not declare, and compiling or translating it would fail.
            Expression rightExpression =
                ParameterRebinder.ReplaceParameters(
                    lhs.Predicate.Parameters
                        .Select(
                            (f, i) =>
                                new
                                    {
                                        f,
                                        s = rhs.Predicate.Parameters[i]
                                    }
                                )
                            .ToDictionary(p => p.s, p => p.f),
                    rhs.Predicate.Body);
            
            // The result reuses the left rule's parameter list, so it stays a single-argument
            // Func<T,bool>.
            Predicate = 
                Expression.Lambda<Func<T,bool>>(
                    merge(
                        lhs.Predicate.Body,
                        rightExpression)
                    , lhs.Predicate.Parameters);
        }
    }
}
