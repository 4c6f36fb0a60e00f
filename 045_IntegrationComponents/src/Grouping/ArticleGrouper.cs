/*
 * Splits candidates into article groups. Each candidate gets a key from its article, candidates
 * with equal keys are gathered together, and each gathered set goes to the article group factory.
 * The private key classes give value equality on article ids so GroupBy can compare keys. The
 * article grouping kind and the inner grouper are handed to the Grouper base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Components.Concepts;

namespace Integration.Components.Grouping
{
    public class ArticleGrouper : Grouper
    {
        private readonly IArticleGroupFactory factory;

        public ArticleGrouper(IGrouper innerGrouper, IArticleGroupFactory factory)
            : base(GroupBy.Article, innerGrouper)
        {
            this.factory = factory;
        }

        protected override IEnumerable<LinkedInstancesGroup> PerformGrouping(IEnumerable<LinkedInstanceOccurrence> candidates)
        {
            // The query is deferred, so keys are computed and the factory runs again each time the
            // result is enumerated.
            return candidates
                .Select(c => new { Item = c, GroupingKey = GetKey(c) })
                .GroupBy(rel => rel.GroupingKey)
                .Select(g => factory.BuildFrom(g.Select(x => x.Item)));
        }

        /// <summary>
        /// Picks the key by priority: the modelled side's article when it is modelled, else the
        /// modelled article linked to the planned article, else the planned article itself.
        /// Example: A has modelled article M1, B has a planned article linked to M1, and C has an
        /// unlinked planned article P2. A and B share key M1, while C forms its own P2 group.
        /// </summary>
        private BaseKey GetKey(LinkedInstanceOccurrence relationship)
        {
            if (relationship.Modelled.Article.IsModelled())
            {
                return new ModelledArticleKey(relationship.Modelled.Article.Modelled);
            }
            
            if (relationship.Planned.Article.IsLinked())
            {
                return new ModelledArticleKey(relationship.Planned.Article.Modelled);
            }

            return new PlannedArticleKey(relationship.Planned.Article.Planned);
        }

        private abstract class BaseKey : IEquatable<BaseKey>
        {
            public abstract bool Equals(BaseKey other);
        }

        private class ModelledArticleKey : BaseKey
        {
            private readonly IModelledArticle value;

            public ModelledArticleKey(IModelledArticle value) { this.value = value; }

            /// <summary>
            /// A modelled key never equals a planned key, even when the ids match, because the type
            /// test fails first.
            /// </summary>
            public override bool Equals(BaseKey other)
            {
                return other is ModelledArticleKey && Equals((ModelledArticleKey)other);
            }

            public bool Equals(ModelledArticleKey other)
            {
                return other != null && EqualityComparer<ModelledArticleId>.Default.Equals(value.Id, other.value.Id);
            }

            public override bool Equals(object other)
            {
                return other is BaseKey && Equals((BaseKey)other);
            }

            public override int GetHashCode()
            {
                // A null article or id hashes to 0; this only affects how keys spread across
                // buckets, not which keys are equal.
                return value != null && value.Id != null ? value.Id.GetHashCode() : 0;
            }
        }

        private class PlannedArticleKey : BaseKey
        {
            private readonly IPlannedArticle value;

            public PlannedArticleKey(IPlannedArticle value) { this.value = value; }

            public override bool Equals(BaseKey other)
            {
                return other is PlannedArticleKey && Equals((PlannedArticleKey)other);
            }

            public bool Equals(PlannedArticleKey other)
            {
                return other != null && EqualityComparer<PlannedArticleId>.Default.Equals(value.Id, other.value.Id);
            }

            public override bool Equals(object other)
            {
                return other is BaseKey && Equals((BaseKey)other);
            }

            public override int GetHashCode()
            {
                return value != null && value.Id != null ? value.Id.GetHashCode() : 0;
            }
        }
    }
}
