using System;
using System.Linq.Expressions;

namespace Infrastructure.Framework.Specification
{
    /// <summary>
    /// A rule over T, held as an expression so that rules can be combined into one predicate.
    /// </summary>
    public abstract class Specification<T>
    {
        public Expression<Func<T, bool>> Predicate { get; protected set; }
    }

    /// <summary>
    /// Replaces parameters in an expression, so that the bodies of two lambdas can share the
    /// parameters of one.
    /// </summary>
    internal sealed class ParameterRebinder : ExpressionVisitor
    {
        private readonly System.Collections.Generic.Dictionary<ParameterExpression, ParameterExpression> map;

        private ParameterRebinder(System.Collections.Generic.Dictionary<ParameterExpression, ParameterExpression> map)
        {
            this.map = map;
        }

        public static Expression ReplaceParameters(System.Collections.Generic.Dictionary<ParameterExpression, ParameterExpression> map, Expression expression) =>
            new ParameterRebinder(map).Visit(expression);

        protected override Expression VisitParameter(ParameterExpression node) =>
            map.TryGetValue(node, out var replacement) ? replacement : node;
    }
}
