/*
 * Holds the combined view of one modelled instance and its planned occurrence. Each side carries
 * its own article, the linked article from the other side, and its room and space data with their
 * cross links. It implements IInstanceLink by passing through to the nested instance and
 * occurrence. TranslateFunc builds it by merging an InstanceWithArticleLink with an
 * InstanceWithRoomLink.
 */
using System;

namespace Integration.Components.Matching
{
    public class InstanceWithRoomAndArticle : IInstanceLink
    {
        /// <summary>
        /// This is the planned side. TranslateFunc copies Occurrence, Article and
        /// LinkedModelledArticle from the article link, and the room fields from the room link.
        /// </summary>
        public class PlannedOccurrenceWithRoomAndArticle
        {
            public PlannedOccurrenceInfo Occurrence { get; set; }
            public PlannedArticleInfo Article { get; set; }
            public ModelledArticleInfo LinkedModelledArticle { get; set; }

            public PlannedRoomInfo Room { get; set; }
            public ModelledRoomInfo LinkedModelledRoom { get; set; }
            public ModelledSpaceInfo LinkedModelledSpace { get; set; }     
        }

        /// <summary>
        /// This is the modelled side. Unlike the planned side, it keeps both a room and a space,
        /// and a planned room linked to each of them.
        /// </summary>
        public class ModelledInstanceWithRoomAndArticle
        {
            public ModelledInstanceInfo Instance { get; set; }
            public ModelledArticleInfo Article { get; set; }
            public PlannedArticleInfo LinkedPlannedArticle { get; set; }

            public ModelledRoomInfo Room { get; set; }
            public ModelledSpaceInfo Space {get; set; }
            public PlannedRoomInfo PlannedRoomLinkedToRoom { get; set; }
            public PlannedRoomInfo PlannedRoomLinkedToSpace { get; set; }
        }

        public ModelledInstanceWithRoomAndArticle Modelled { get; set; }
        public PlannedOccurrenceWithRoomAndArticle Planned { get; set; }

        /// <summary>
        /// These explicit implementations let code typed as IInstanceLink reach the instance and
        /// occurrence through the nested objects. They throw NullReferenceException when Modelled
        /// or Planned is unset.
        /// </summary>
        ModelledInstanceInfo IInstanceLink.Modelled
        {
            get { return Modelled.Instance; }
        }

        PlannedOccurrenceInfo IInstanceLink.Planned
        {
            get { return Planned.Occurrence; }
        }

        /// <summary>
        /// Each get returns a new delegate. It keeps only origin's Instance and Occurrence, so
        /// callers must pair an article link and a room link for the same instance and occurrence.
        /// A null Modelled or Planned on either argument throws NullReferenceException.
        /// </summary>
        public static Func<InstanceWithArticleLink, InstanceWithRoomLink, InstanceWithRoomAndArticle> TranslateFunc
        {
            get
            {
                return (origin, extra) => new InstanceWithRoomAndArticle()
                                          {
                                              Modelled = new ModelledInstanceWithRoomAndArticle()
                                                         {
                                                             Instance = origin.Modelled.Instance,
                                                             Article = origin.Modelled.Article,
                                                             LinkedPlannedArticle = origin.Modelled.LinkedPlannedArticle,
                                                             Room = extra.Modelled.Room,
                                                             Space = extra.Modelled.Space,
                                                             PlannedRoomLinkedToRoom = extra.Modelled.PlannedRoomLinkedToRoom,
                                                             PlannedRoomLinkedToSpace = extra.Modelled.PlannedRoomLinkedToSpace
                                                         },
                                              Planned = new PlannedOccurrenceWithRoomAndArticle()
                                                        {
                                                            Occurrence = origin.Planned.Occurrence, 
                                                            Article = origin.Planned.Article, 
                                                            LinkedModelledArticle = origin.Planned.LinkedModelledArticle, 
                                                            Room = extra.Planned.Room,
                                                            LinkedModelledRoom = extra.Planned.LinkedModelledRoom,
                                                            LinkedModelledSpace = extra.Planned.LinkedModelledSpace
                                                        }
                                          };
            }
        }


    }
}
