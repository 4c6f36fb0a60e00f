using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.Exceptions;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.Classes;
using ArgumentNullException = System.ArgumentNullException;
using InvalidOperationException = Autodesk.Revit.Exceptions.InvalidOperationException;

namespace Torvoza.Galtenix.Revit.RevitServices
{
	/// <summary>
	/// Provides determination of containing <see cref="Space" />s and <see cref="Room" />s for
	/// given <see cref="Element" />s out of the all <see cref="Space" />s and <see cref="Room" />s
	/// that can be found in the given document (<see cref="IRevitCommandData.Document" />).
	/// </summary>
    public class RevitElementContainmentProvider : ISpacesProvider, IRoomsProvider
    {
        private readonly IRevitCommandData data;
        /// <summary>
        /// Cached on first use and then kept for the lifetime of this provider, so rooms or spaces
        /// added later are not seen; null means not yet loaded.
        /// </summary>
        private IList<Space> allOrNoSpaces;
        private IList<Room> allOrNoRooms;

        /// <summary>
        /// Creates a new instance of <see cref="RevitElementContainmentProvider" />.
        /// </summary>
        /// <param name="data">Revit command data from which <see cref="Element" />s are retrieved</param>
        public RevitElementContainmentProvider(IRevitCommandData data)
        {
            this.data = data;
        }

        /// <summary>
        /// Determines the <see cref="Room" /> that contains the given <see cref="Element" />.
        /// </summary>
        /// <param name="element">The element</param>
        /// <returns>
        /// <see cref="Maybe{T}.Something" /> with contains <see cref="Room" /> 
        /// if <paramref name="element" /> is contained by it.
        /// </returns>
        public Maybe<Room> DetermineRoomContaining(Element element) {
            // Only a FamilyInstance carries placement room data; any other element, or an instance
            // without a room, falls through to the point search.
            return Maybe.AThingOrNull(element as FamilyInstance)
                .TakeMaybe(instance => GetRoomFast(instance))
                .OrMaybe(() => GetRoomSlow(element));
        }

        /// <summary>
        /// Determines the <see cref="Space" /> that contains the given <see cref="Element" />.
        /// </summary>
        /// <param name="element">The element</param>
        /// <returns>
        /// <see cref="Maybe{T}.Something" /> with contains <see cref="Space" /> 
        /// if <paramref name="element" /> is contained by it.
        /// </returns>
        public Maybe<Space> DetermineSpaceContaining(Element element) {
            // Same order as for rooms: placement data from a FamilyInstance first, then the point
            // search over all spaces.
            return Maybe.AThingOrNull(element as FamilyInstance)
                .TakeMaybe(instance => GetSpaceFast(instance))
                .OrMaybe(() => GetSpaceSlow(element));
        }

        /// <summary>
        /// Determines the <see cref="SpatialElement" /> (<see cref="Space" /> or <see cref="Room" />)
        /// that contains the given <see cref="Element" />.
        /// </summary>
        /// <remarks>
        /// Prefers <see cref="DetermineRoomContaining" /> over <see cref="DetermineSpaceContaining" />; 
        /// this means that if an element can be found in both a <see cref="Space" /> and a <see cref="Room" />,
        /// it'll return the <see cref="Room" />.
        /// 
        /// If you need to cover the differences between the two element types, call the specific methods 
        /// and handle the results yourself.
        /// </remarks>
        /// <param name="element">The element</param>
        /// <returns>
        /// The spatial element (<see cref="Room" /> or <see cref="Space" />) that contains <paramref name="element" />,
        /// or <c>null</c> if no containing spatial element could be identified.
        /// </returns>
        public SpatialElement DetermineContaning(Element element) {
            // Rooms are tried first, so an element inside both a room and a space yields the room;
            // the space search only runs when no room is found.
            var containingRoom = DetermineRoomContaining(element);
            if (containingRoom.HasValue) {
                return containingRoom.Value;
            }

            var containingSpace = DetermineSpaceContaining(element);
            if (containingSpace.HasValue) {
                return containingSpace.Value;
            }

            return null;
        }

        private static Maybe<Room> GetRoomFast(FamilyInstance instance) {
            // Exceptions from the placement properties are swallowed on purpose, so a failing
            // lookup counts as no result and the next source is tried.
            void HandleException(InvalidOperationException exc) { }

            if (instance == null) {
                throw new ArgumentNullException(nameof(instance));
            }

            // The phase of the active view selects which phase the room is read for; without an
            // active view or phase parameter, the unphased properties are used.
            var currentPhaseId = instance.Document.ActiveView?.get_Parameter(BuiltInParameter.VIEW_PHASE)?.AsElementId();
            var currentPhase = currentPhaseId != null ? instance.Document.Phases.Cast<Phase>().FirstOrDefault(phase => phase.Id == currentPhaseId) : null;

            // ToRoom is tried before FromRoom and Room, so for an element between two rooms the
            // room it leads into wins.
            var toRoom = Ignore<InvalidOperationException>.Get(
                () => currentPhase != null ? instance.get_ToRoom(currentPhase) : instance.ToRoom,
                HandleException
            );

            if (toRoom.HasValue) {
                return toRoom;
            }

            var fromRoom = Ignore<InvalidOperationException>.Get(
                () => currentPhase != null ? instance.get_FromRoom(currentPhase) : instance.FromRoom,
                HandleException
            );

            if (fromRoom.HasValue) {
                return fromRoom;
            }

            var room = Ignore<InvalidOperationException>.Get(
                () => currentPhase != null ? instance.get_Room(currentPhase) : instance.Room,
                HandleException
            );

            if (room.HasValue) {
                return room;
            }

            return Maybe<Room>.Nothing;
        }

        private static Maybe<Space> GetSpaceFast(FamilyInstance instance) {
            void HandleException(InvalidOperationException exc) { }

            if (instance == null) {
                throw new ArgumentNullException(nameof(instance));
            }

            // Same phase lookup as for rooms, so both searches agree on the phase when one is set.
            var currentPhaseId = instance.Document.ActiveView?.get_Parameter(BuiltInParameter.VIEW_PHASE)?.AsElementId();
            var currentPhase = currentPhaseId != null ? instance.Document.Phases.Cast<Phase>().FirstOrDefault(phase => phase.Id == currentPhaseId) : null;

            var space = Ignore<InvalidOperationException>.Get(
                () => currentPhase != null ? instance.get_Space(currentPhase) : instance.Space,
                HandleException
            );

            return space;
        }

        private Maybe<Room> GetRoomSlow(Element element) {
            return GetPoint(element).TakeMaybe(point => {
                // Only placed rooms are searched, while spaces come from the schedule filter; the
                // two lists are built under different rules.
                var allRooms = GetAllRooms().EnumeratedAndVerified();
                var roomContainingPoint = allRooms
                    .OrderByDescending(s => s.DesignOption != null && s.DesignOption.IsPrimary)
                    .FirstOrNothing(room => room.IsPointInRoom(point));

                return roomContainingPoint;
            });
        }

        private Maybe<Space> GetSpaceSlow(Element element) {
            return GetPoint(element).TakeMaybe(point => {
                var allSpaces = GetAllSpaces().EnumeratedAndVerified();
                var spaceContainingPoint = allSpaces
                    .OrderByDescending(s => s.DesignOption != null && s.DesignOption.IsPrimary)
                    .FirstOrNothing(space => space.IsPointInSpace(point));

                return spaceContainingPoint;
            });
        }

        private static Maybe<XYZ> GetPoint(Element element) {
            // A point location is used as is; for a curve only its start point is tested, so a
            // long pipe or wall is assigned by where it begins.
            var location = element.Location as LocationPoint;
            if (location != null) {
                return location.Point;
            }

            var locationCurve = element.Location as LocationCurve;
            if (locationCurve != null) {
                return locationCurve.Curve.GetEndPoint(0);
            }

            // Elements with neither location kind, such as those with no location at all, can't be
            // placed by point and give no room or space.
            return Maybe<XYZ>.Nothing;
        }

        private IEnumerable<Space> GetAllSpaces() {
            // The list is filled once and empty lists are cached too, so a document without spaces
            // is not queried again.
            return allOrNoSpaces 
                ?? (allOrNoSpaces = (
                        (RevitUtils.GetRevitElements<Space>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data) 
                            ?? Enumerable.Empty<Space>())
                        .IgnoreNulls()
                    ).ToList()
                );
        }

        private IEnumerable<Room> GetAllRooms() {
            return allOrNoRooms
                ?? (allOrNoRooms = (
                        (RevitUtils.GetRevitElements<Room>(RevitObjectFilter.RevitObjectFilterType.AllPlaced, data)
                            ?? Enumerable.Empty<Room>())
                        .IgnoreNulls()
                    ).ToList()
                );
        }
    }
}
