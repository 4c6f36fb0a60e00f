/*
 * Reshapes a flat record that holds an instance's system, room and article data into a
 * LinkedInstanceOccurrence with a modelled side and a planned side. Each Linked value pairs that
 * side's own item with the counterpart linked to it from the other side.
 */
namespace Integration.Components.Matching
{
    public class MapToLinkedInstanceOccurrence
    {
        public LinkedInstanceOccurrence Translate(InstanceWithSystemAndRoomAndArticle instanceLinkInfo)
        {
            // Every call creates new wrapper objects, but the instances, articles, rooms and
            // systems inside are the same references as in the input record.
            return new LinkedInstanceOccurrence
            {
                Modelled = new ModelledLink
                {
                    Instance = instanceLinkInfo.Modelled.Instance,
                    Article = new LinkedArticle
                    {
                        Modelled = instanceLinkInfo.Modelled.Article,
                        Planned = instanceLinkInfo.Modelled.LinkedPlannedArticle
                    },
                    Room = new LinkedRoom
                        {
                            Modelled = instanceLinkInfo.Modelled.Room,
                            Planned = instanceLinkInfo.Modelled.PlannedRoomLinkedToRoom
                        },
                    Space = new LinkedSpace
                    {
                        Modelled = instanceLinkInfo.Modelled.Space,
                        Planned = instanceLinkInfo.Modelled.PlannedRoomLinkedToSpace
                    },
                    System = new LinkedSystem
                    {
                        Modelled = instanceLinkInfo.Modelled.System,
                        Planned = instanceLinkInfo.Modelled.LinkedPlannedSystem
                    }
                },
                Planned = new PlannedLink
                {
                    Occurrence = instanceLinkInfo.Planned.Occurrence,
                    Article = new LinkedArticle
                    {
                        Planned = instanceLinkInfo.Planned.Article,
                        Modelled = instanceLinkInfo.Planned.LinkedModelledArticle
                    },
                    Room = new LinkedRoomAndSpace
                    {
                        Planned = instanceLinkInfo.Planned.Room,
                        ModelledRoom = instanceLinkInfo.Planned.LinkedModelledRoom,
                        ModelledSpace = instanceLinkInfo.Planned.LinkedModelledSpace
                    },
                    System = new LinkedSystem
                    {
                        Planned = instanceLinkInfo.Planned.System,
                        Modelled = instanceLinkInfo.Planned.LinkedModelledSystem
                    }
                }
            };
        }
    }
}
