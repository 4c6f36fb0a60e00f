using Integration.Components;
using Integration.Components.Concepts;
using System.Collections.Generic;

namespace Integration.Import.InitialState
{
    /// <summary>
    /// Provides information on a target group of instances
    /// including occurrence entity to link them to.
    /// </summary>
    public interface IAmCreateOccurrenceTarget
    {
        /// <summary>
        /// When false, a new occurrence has to be created for these instances.
        /// </summary>
        bool OccurrenceInDbExists { get; }
        /// <summary>
        /// When false, the article has to be created before InDbArticleId is meaningful.
        /// </summary>
        bool ArticleInDbExists { get; }

        PlannedArticleId InDbArticleId { get; }

        /// <summary>
        /// Ids of the model instances to be linked to a single occurrence.
        /// </summary>
        IEnumerable<string> InstanceInModelIds { get; }


        /// <summary>
        /// Descriptions of the instances, for display to the user.
        /// </summary>
        IEnumerable<string> InstanceInModelDescriptions { get; }
        IEnumerable<string> ArticleInModelDescriptions { get; }
        IEnumerable<LinkedInstanceOccurrence> Instances { get; }
    }
}
