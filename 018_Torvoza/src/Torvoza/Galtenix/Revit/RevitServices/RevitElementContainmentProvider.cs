/*
 * Finds the room or space that contains a Revit element. For a family instance it first reads the
 * room or space Revit reports, using the phase of the active view when one can be resolved. If the
 * element is not a family instance or that lookup yields nothing, it takes a point from the
 * element's location and tests it against a cached list of rooms or spaces, checking primary
 * design options first. Each provider instance loads the room list and the space list on first use
 * and reuses them for all later queries.
 */
namespace Torvoza.Galtenix.Revit.RevitServices
{
    using Autodesk.Revit.DB;
    using Torvoza.Galtenix.Revit.Classes;
    using global::Infrastructure.Syntax;
    using System;
    using System.Linq;
    using global::Domain.Adapter.Model.Utils;
    using Autodesk.Revit.DB.Mechanical;
    using InvalidOperationException = Autodesk.Revit.Exceptions.InvalidOperationException;
    using Autodesk.Revit.DB.Architecture;
    using System.Collections.Generic;
    using global::Torvoza.Galtenix.Domain.Specification;

    public class RevitElementContainmentProvider : ISpacesProvider, IRoomsProvider
    {
        private readonly IRevitCommandData data;
        // store a reference as an optimization
        private IList<Space> allOrNoSpaces;
        // store a reference as an optimization
        private IList<Room> allOrNoRooms;

        public RevitElementContainmentProvider(IRevitCommandData data)
        {
            this.data = data;
        }

        #region IRoomsProvider implementation

        public Maybe<Room> DetermineRoomContaining(Element element)
        {
            return element.AsThingAs<Element, FamilyInstance>()
                .TakeMaybe(GetRoomFast)
                .OrMaybe(() => GetRoomSlow(element));
        }

        #endregion

        #region ISpacesProvider implementation

        public Maybe<Space> DetermineSpaceContaining(Element element)
        {
            return element.AsThingAs<Element, FamilyInstance>()
                .TakeMaybe(GetSpaceFast)
                .OrMaybe(() => GetSpaceSlow(element));
        }
        #endregion

        /// <summary>
        /// Tries ToRoom, then FromRoom, then Room, and returns the first lookup that has a value.
        /// An InvalidOperationException thrown by Revit during a lookup is swallowed, and that step
        /// simply produces no value.
        /// </summary>
        private static Maybe<Room> GetRoomFast(FamilyInstance instance)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");

            Action<InvalidOperationException> DoNothing = exc => { };

            // The phase comes from the active view's VIEW_PHASE parameter. With no active view or
            // no such parameter, the null-conditional chain gives null and the phase-less
            // properties are used instead.
            var currentPhaseId = instance.Document.ActiveView?.get_Parameter(BuiltInParameter.VIEW_PHASE)?.AsElementId();
            // If no document phase has a matching id, currentPhase stays null and the phase-less
            // properties are used.
            var currentPhase = currentPhaseId != null
                ? instance.Document.Phases.Cast<Phase>().FirstOrDefault(phase => phase.Id == currentPhaseId)
                : null;
            var toRoom = Ignore<InvalidOperationException>.Get(() => currentPhase != null ? instance.get_ToRoom(currentPhase) : instance.ToRoom, DoNothing);
            if (toRoom.HasValue)
                return toRoom;
            var fromRoom = Ignore<InvalidOperationException>.Get(() => currentPhase != null ? instance.get_FromRoom(currentPhase) : instance.FromRoom, DoNothing);
            if (fromRoom.HasValue)
                return fromRoom;
            var room = Ignore<InvalidOperationException>.Get(() => currentPhase != null ? instance.get_Room(currentPhase) : instance.Room, DoNothing);
            if (room.HasValue)
                return room;
            return Maybe<Room>.Nothing;
        }

        /// <summary>
        /// Same phase resolution as GetRoomFast, but with a single Space lookup; its outcome, with
        /// or without a value, is returned directly.
        /// </summary>
        private static Maybe<Space> GetSpaceFast(FamilyInstance instance)
        {
            if (instance == null)
                throw new ArgumentNullException("instance");

            Action<InvalidOperationException> DoNothing = exc => { };

            var currentPhaseId = instance.Document.ActiveView?.get_Parameter(BuiltInParameter.VIEW_PHASE)?.AsElementId();
            var currentPhase = currentPhaseId != null
                ? instance.Document.Phases.Cast<Phase>().FirstOrDefault(phase => phase.Id == currentPhaseId)
                : null;
            var outcome = Ignore<InvalidOperationException>.Get(() => currentPhase != null ? instance.get_Space(currentPhase) : instance.Space, DoNothing);
            return outcome;
        }

        private Maybe<Room> GetRoomSlow(Element element)
        {
            // OrderByDescending on a boolean puts rooms in a primary design option first, and
            // because the sort is stable, the original order is kept among equals. An element
            // without a usable location point yields nothing.
            return GetPoint(element).TakeMaybe(point => 
                GetAllRooms().EnumeratedAndVerified()
                    .OrderByDescending(s => s.DesignOption != null && s.DesignOption.IsPrimary)
                        .FirstOrNothing(room => room.IsPointInRoom(point)));
        }

        private Maybe<Space> GetSpaceSlow(Element element)
        {
            return GetPoint(element).TakeMaybe(point => 
                GetAllSpaces().EnumeratedAndVerified()
                    .OrderByDescending(s => s.DesignOption != null && s.DesignOption.IsPrimary)
                        .FirstOrNothing(space => space.IsPointInSpace(point)));
        }

        /// <summary>
        /// A point location is used as is. For a curve location, only the start point (end index 0)
        /// is tested, so a curve-based element is placed by where it starts. Any other location
        /// kind gives nothing.
        /// </summary>
        private static Maybe<XYZ> GetPoint(Element element)
        {
            // check for location point
            var locPoint = element.Location as LocationPoint;
            if (locPoint != null)
                return locPoint.Point;
            
            // check location curve
            var locCurve = element.Location as LocationCurve;
            if (locCurve != null)
                return locCurve.Curve.GetEndPoint(0);

            return Maybe<XYZ>.Nothing;
        }

        /// <summary>
        /// Spaces are loaded with the AllInSchedule filter. A null result becomes an empty list and
        /// null entries are dropped. Because an empty list is still non-null, it is cached, and
        /// later calls never repeat the query.
        /// </summary>
        private IEnumerable<Space> GetAllSpaces()
        {
            if (allOrNoSpaces != null)
                return allOrNoSpaces;
            return allOrNoSpaces = (RevitUtils.GetRevitElements<Space>(RevitObjectFilter.RevitObjectFilterType.AllInSchedule, data) ?? Enumerable.Empty<Space>()).IgnoreNulls().ToList();
        }

        /// <summary>
        /// Rooms use the AllPlaced filter, unlike spaces. They get the same null handling and the
        /// same one-time caching.
        /// </summary>
        private IEnumerable<Room> GetAllRooms()
        {
            if (allOrNoRooms != null)
                return allOrNoRooms;
            return allOrNoRooms = (RevitUtils.GetRevitElements<Room>(RevitObjectFilter.RevitObjectFilterType.AllPlaced, data) ?? Enumerable.Empty<Room>()).IgnoreNulls().ToList();
        }
    }
}
