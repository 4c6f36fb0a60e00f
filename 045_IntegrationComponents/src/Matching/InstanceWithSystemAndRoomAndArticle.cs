/*
 * Combines the room and article data of a matched modelled/planned pair with that pair's system
 * data into one record per side. TranslateFunc builds the combined record from the two partial
 * results, and the explicit IInstanceLink members expose only the instance and occurrence, so the
 * combined record can be passed on like any other link.
 */
using System;

namespace Integration.Components.Matching
{
    public class InstanceWithSystemAndRoomAndArticle : IInstanceLink
    {
        /// <summary>
        /// Reads through Modelled, so the interface view only works once Modelled (and Planned
        /// below) have been assigned.
        /// </summary>
        ModelledInstanceInfo IInstanceLink.Modelled => Modelled.Instance;
        PlannedOccurrenceInfo IInstanceLink.Planned => Planned.Occurrence;

        public ModelledInstanceWithSystemAndRoomAndArticle Modelled { get; set; }
        public PlannedOccurrenceWithSystemAndRoomAndArticle Planned { get; set; }

        /// <summary>
        /// Instance, occurrence, article and room fields are copied from origin, and system fields
        /// from extra; extra's own instance and occurrence are ignored, and the two arguments are
        /// not compared. The property returns a new delegate on each access. The copied values are
        /// the same object references, so both records share them.
        /// </summary>
        public static Func<InstanceWithRoomAndArticle, InstanceWithSystemLink, InstanceWithSystemAndRoomAndArticle> TranslateFunc => (origin, extra) =>
            new InstanceWithSystemAndRoomAndArticle
            {
                Modelled = new ModelledInstanceWithSystemAndRoomAndArticle
                {
                    Instance = origin.Modelled.Instance,
                    Article = origin.Modelled.Article,
                    LinkedPlannedArticle = origin.Modelled.LinkedPlannedArticle,
                    Room = origin.Modelled.Room,
                    Space = origin.Modelled.Space,
                    PlannedRoomLinkedToRoom = origin.Modelled.PlannedRoomLinkedToRoom,
                    PlannedRoomLinkedToSpace = origin.Modelled.PlannedRoomLinkedToSpace,
                    System = extra.Modelled.System,
                    LinkedPlannedSystem = extra.Modelled.LinkedPlannedSystem
                },
                Planned = new PlannedOccurrenceWithSystemAndRoomAndArticle
                {
                    Occurrence = origin.Planned.Occurrence,
                    Article = origin.Planned.Article,
                    LinkedModelledArticle = origin.Planned.LinkedModelledArticle,
                    Room = origin.Planned.Room,
                    LinkedModelledRoom = origin.Planned.LinkedModelledRoom,
                    LinkedModelledSpace = origin.Planned.LinkedModelledSpace,
                    System = extra.Planned.System,
                    LinkedModelledSystem = extra.Planned.LinkedModelledSystem
                }
            };
    }

    /// <summary>
    /// Planned side of the combined record: each planned value sits next to the modelled value
    /// linked to it.
    /// </summary>
    public class PlannedOccurrenceWithSystemAndRoomAndArticle
    {
        public PlannedOccurrenceInfo Occurrence { get; set; }
        public PlannedArticleInfo Article { get; set; }
        public ModelledArticleInfo LinkedModelledArticle { get; set; }
        public PlannedRoomInfo Room { get; set; }
        public ModelledRoomInfo LinkedModelledRoom { get; set; }
        public ModelledSpaceInfo LinkedModelledSpace { get; set; }
        public PlannedSystemInfo System { get; set; }
        public ModelledSystemInfo LinkedModelledSystem { get; set; }
    }

    /// <summary>
    /// Modelled side of the combined record, holding both the room and the space, each with the
    /// planned room linked to it.
    /// </summary>
    public class ModelledInstanceWithSystemAndRoomAndArticle
    {
        public ModelledInstanceInfo Instance { get; set; }
        public ModelledArticleInfo Article { get; set; }
        public PlannedArticleInfo LinkedPlannedArticle { get; set; }
        public ModelledRoomInfo Room { get; set; }
        public ModelledSpaceInfo Space { get; set; }
        public PlannedRoomInfo PlannedRoomLinkedToRoom { get; set; }
        public PlannedRoomInfo PlannedRoomLinkedToSpace { get; set; }
        public ModelledSystemInfo System { get; set; }
        public PlannedSystemInfo LinkedPlannedSystem { get; set; }
    }
}
