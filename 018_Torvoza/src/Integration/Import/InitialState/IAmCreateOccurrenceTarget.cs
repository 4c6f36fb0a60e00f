/*
 * Describes the target for creating an occurrence. It tells whether the occurrence and the article
 * already exist in the database and gives the article's id there. It also lists the model
 * instances with their ids and descriptions.
 */
using System.Collections.Generic;
using Integration.Components;
using Integration.Components.Concepts;

namespace Integration.Import.InitialState
{
    public interface IAmCreateOccurrenceTarget
    {
        bool OccurrenceInDbExists { get; }
        bool ArticleInDbExists { get; }

        PlannedArticleId InDbArticleId { get; }
        IEnumerable<string> InstanceInModelIds { get; }
        IEnumerable<string> InstanceInModelDescriptions { get; }
        IEnumerable<string> ArticleInModelDescriptions { get; }
        IEnumerable<LinkedInstanceOccurrence> Instances { get; }
    }

}
