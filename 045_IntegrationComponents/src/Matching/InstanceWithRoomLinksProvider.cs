/*
 * Enriches each matched pair of a modelled instance and a planned occurrence with room and space
 * data from both sides, looking each side up and then following its cross links. The modelled
 * instance ids give the modelled room and space, and each of those ids gives the planned room
 * linked to it. The planned occurrence ids give the planned room, and that room's id gives the
 * linked modelled room and space. Every lookup result is joined back to its link by position with
 * Zip, so each repository call must return one entry per input id, in input order.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Ninject;

namespace Integration.Components.Matching
{
    public class InstanceWithRoomLinksProvider : IInstanceInfoLoader<InstanceWithRoomLink>
    {
        private readonly IModelledRoomsRepository repositoryModelledRooms;
        private readonly IModelledSpacesRepository repositoryModelledSpaces;
        private readonly IPlannedRoomsRepository repositoryPlanned;

        public InstanceWithRoomLinksProvider(IModelledRoomsRepository repositoryModelledRooms,
                                             IModelledSpacesRepository repositoryModelledSpaces,
                                             IPlannedRoomsRepository repositoryPlanned)
        {
            this.repositoryModelledRooms = repositoryModelledRooms;
            this.repositoryModelledSpaces = repositoryModelledSpaces;
            this.repositoryPlanned = repositoryPlanned;
        }

        public IEnumerable<InstanceWithRoomLink> ExtendWithExtraInfo(IEnumerable<IInstanceLink> linkedInstances)
        {
            // ReSharper disable PossibleMultipleEnumeration
            linkedInstances = linkedInstances.EnumeratedAndVerified();

            // Both queries take the same modelled instance ids, so the n-th room and the n-th
            // space belong to the n-th link; ToList keeps each result from being fetched again.
            var modelledRooms = repositoryModelledRooms.GetRelatedTo(linkedInstances.Select(x => x.Modelled.Id)).ToList();
            var modelledSpaces = repositoryModelledSpaces.GetRelatedTo(linkedInstances.Select(x => x.Modelled.Id)).ToList();
            // Zip stops at the shorter input: with links [A, B], rooms [rA, rB] and spaces [sA]
            // the result is only (A, rA, sA), and B silently drops out of everything after this.
            var modelled = linkedInstances
                                      .Zip(modelledRooms, (link, mRoom) => new {link, ModelledRoom = mRoom.Item})
                                      .Zip(modelledSpaces, (x, mSpace) => new {x.link, x.ModelledRoom, ModelledSpace = mSpace.Item})
                                      .ToList();
            // Keyed by the room and space ids found above, so each planned result lines up with
            // the entry of modelled that produced its id.
            var modelledRoomsLinkedToPlanned = repositoryPlanned.GetLinkedTo(modelled.Select(m => m.ModelledRoom.Id)).ToList();
            var modelledSpacesLinkedToPlanned = repositoryPlanned.GetLinkedTo(modelled.Select(m => m.ModelledSpace.Id)).ToList();
            var modelledWithRoomsLinkedToPlanned = modelled
                .Zip(modelledRoomsLinkedToPlanned, (x, mRoomLink) => new {x.link, ModelledRoomLink = new {x.ModelledRoom, Planned = mRoomLink.Item}, x.ModelledSpace})
                .Zip(modelledSpacesLinkedToPlanned, (x, mSpaceLink) => new {x.link, x.ModelledRoomLink, ModelledSpaceLink = new {Modelled = x.ModelledSpace, Planned = mSpaceLink.Item}})
                .ToList();

            // Starts the planned side from the occurrence ids, independent of the modelled chain
            // above; Zip enumerates this result once, and ToList on the next line keeps it.
            var plannedSystemsRelated = repositoryPlanned.GetRelatedTo(linkedInstances.Select(x => x.Planned.Id));
            var planned = linkedInstances
                .Zip(plannedSystemsRelated, (link, pRoom) => new {link, plannedRoom = pRoom.Item})
                .ToList();
            // Both cross lookups are keyed by the planned room id: the room found from the
            // occurrence is matched to both a modelled room and a modelled space.
            var plannedRoomsLinkedToModelled = repositoryModelledRooms.GetLinkedTo(planned.Select(p => p.plannedRoom.Id)).ToList();
            var plannedSpacesLinkedToModelled = repositoryModelledSpaces.GetLinkedTo(planned.Select(p => p.plannedRoom.Id)).ToList();
            var plannedWithRoomsLinkedToModelled = planned
                .Zip(plannedRoomsLinkedToModelled, (x, pRoomLink) => new {x.link, plannedRoomLink = new {ModelledRoom = pRoomLink.Item, Planned = x.plannedRoom}})
                .Zip(plannedSpacesLinkedToModelled, (x, mSpace) => new {x.link, plannedRoomLink = new {x.plannedRoomLink.ModelledRoom, ModelledSpace = mSpace.Item, x.plannedRoomLink.Planned}})
                .ToList();

            // The two chains are realigned with the original links by position, so the n-th output
            // item joins the n-th link with the n-th result of both chains.
            return linkedInstances
                    .Zip(modelledWithRoomsLinkedToPlanned, (x, modelledLink) => new {link = x, modelledLink.ModelledRoomLink, modelledLink.ModelledSpaceLink})
                    .Zip(plannedWithRoomsLinkedToModelled, (x, plannedLink) => new {x.link, x.ModelledRoomLink, x.ModelledSpaceLink, plannedLink.plannedRoomLink})
                    .AsList()
                    .Select(x => new InstanceWithRoomLink
                    {
                        Modelled = new ModelledInstanceWithRoom
                        {
                            Instance = x.link.Modelled,
                            Room = x.ModelledRoomLink.ModelledRoom,
                            PlannedRoomLinkedToRoom = x.ModelledRoomLink.Planned,
                            Space = x.ModelledSpaceLink.Modelled,
                            PlannedRoomLinkedToSpace = x.ModelledSpaceLink.Planned,
                        },
                        Planned = new PlannedInstanceWithRoom
                        {
                            Occurrence = x.link.Planned,
                            Room = x.plannedRoomLink.Planned,
                            LinkedModelledRoom = x.plannedRoomLink.ModelledRoom,
                            LinkedModelledSpace = x.plannedRoomLink.ModelledSpace,
                        }
                    })
                    .AsList();
            // ReSharper restore PossibleMultipleEnumeration
        }
    }
}
