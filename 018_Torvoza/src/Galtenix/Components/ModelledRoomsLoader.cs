/*
 * Finds the room holding each model element named by a unique id and wraps that room in a
 * ModelledRoomContainer. LoadByInstExtIds resolves the ids to elements and matches them back to
 * the input list. It then asks roomsProvider for the containing room and passes the room and
 * element to Container. Container fills the container's fields and gets the room key from
 * GetKeyValue, which reads it through roomConfig. The result has one tuple per input id, in input
 * order, and each tuple's Maybe is Nothing when either the element or its room is missing.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Integration.Components;
using Integration.Components.Concepts;
using Torvoza.Galtenix.Revit.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.RevitServices;
using Infrastructure.Syntax;


namespace Galtenix.Components
{
    public class ModelledRoomsLoader : IModelledRoomsLoader<ModelledRoomContainer>
    {
        readonly IRevitCommandData data;
        readonly IAttributeConfigurationExtended roomConfig;
        readonly IRoomsProvider roomsProvider;

        public ModelledRoomsLoader(IRevitCommandData data, IAttributeConfigurationExtended roomConfig, IRoomsProvider roomsProvider)
        {
            this.data = data;
            this.roomConfig = roomConfig;
            this.roomsProvider = roomsProvider;
        }

        public IEnumerable<Tuple<string, Maybe<ModelledRoomContainer>>> LoadByInstExtIds(IEnumerable<string> instanceIds)
        {
            instanceIds = instanceIds.EnumeratedAndVerified("instanceIds");

            // Empty ids and duplicates are dropped before lookup, so each distinct id is looked up
            // in the document once; ids that match no element are removed by IgnoreNulls, and
            // ToList fixes this set before the deferred queries below use it.
            var allInstances = (from instanceId in instanceIds.Where(x => !string.IsNullOrEmpty(x)).Distinct()
                 select data.Document.GetElement(instanceId)).IgnoreNulls().ToList();  
            // The group join runs over the original id list, so duplicates and empty ids still get
            // one entry each; an id with no matching element gets Maybe<Element>.Nothing through
            // DefaultIfEmpty.
            var mappedInstanceIDs = from id in instanceIds
                                    join instance in allInstances
                                        on id equals instance.UniqueId into matchedInstances
                                    select new { Id = id, InstanceMaybe = matchedInstances.Select(x => Maybe.AThing(x)).DefaultIfEmpty(Maybe<Element>.Nothing).First() };
            // This query is deferred, so the room lookup and container building run each time the
            // returned sequence is enumerated; an element outside any room stays Nothing.
            var containers = from x in mappedInstanceIDs 
                select new {InstanceId = x.Id, InRoomMaybe = x.InstanceMaybe.TakeMaybe(instance => 
                    roomsProvider.DetermineRoomContaining(instance).Take(room => new RevitSpatialElement(room)).Take(room => Container(room, instance)))};
            return containers.Select(x => Tuple.Create(x.InstanceId, x.InRoomMaybe));
        }

        ModelledRoomContainer Container(RevitSpatialElement space, Element instance)
        {
            return new ModelledRoomContainer
            {
                Native = space,
                ExtID = space.UniqueId,
                Key = GetKeyValue(space),
                Description = space.Label,
                InstanceExtId = instance.UniqueId
            };
        }

        /// <summary>
        /// The key holds null unless both KeyAttributeDefinition and ExternalAttributeKeyDefinition
        /// are set, and only the external definition is used to read the value.
        /// </summary>
        ModelledRoomKey GetKeyValue(RevitSpatialElement room)
        {
            if (roomConfig.KeyAttributeDefinition == null || roomConfig.ExternalAttributeKeyDefinition == null)
            {
                return new ModelledRoomKey(null);
            }
            var definition = roomConfig.ExternalAttributeKeyDefinition;
            var value = room.GetElementValue(definition).Value;
            return new ModelledRoomKey(value);
        }
    }
}
