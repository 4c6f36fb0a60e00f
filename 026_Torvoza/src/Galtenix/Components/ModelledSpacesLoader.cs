/*
 * For each requested instance unique id, finds the element, asks the spaces provider which space
 * contains it, and pairs the original id with a Maybe of a space container. Every input id,
 * including empty, duplicate or unresolved ones, gives exactly one tuple, in input order. Ids that
 * cannot be resolved get Nothing. The provider calls and the container building are deferred until
 * the result is enumerated. A space's key is read through the external key definition of the space
 * configuration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using Frontend.Infrastructure;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Color = Autodesk.Revit.DB.Color;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading;
using Integration.Components.Loading.Modelled;
using Infrastructure;
using Infrastructure.Extensions;


namespace Galtenix.Components
{
    /// <summary>
    /// Loads modelled spaces from Revit model.
    /// </summary>
    public class ModelledSpacesLoader : IModelledSpacesLoader<IModelledSpaceContainer>
    {
        /// <summary>
        /// Revit application data.
        /// </summary>
        private readonly IRevitCommandData data;

        private readonly IAttributeConfigurationExtended spaceConfig;

        private readonly ISpacesProvider spacesProvider;

        public ModelledSpacesLoader(IRevitCommandData data, IAttributeConfigurationExtended spaceConfig, ISpacesProvider spacesProvider)
        {
            this.data = data;
            this.spaceConfig = spaceConfig;
            this.spacesProvider = spacesProvider;
        }
        
        
        /// <summary>
        /// Loads modelled spaces by instance external ID values.
        /// The instance - where the space is placed.
        /// </summary>
        public IEnumerable<Tuple<String, Maybe<IModelledSpaceContainer>>> LoadByInstExtIds(IEnumerable<String> instanceIds)
        {
            // The sequence is read twice below, once to build the lookup list and once in the
            // join.
            instanceIds = instanceIds.EnumeratedAndVerified("instanceIds");

            // The lookup list is built eagerly. Empty and repeated ids are dropped, and ids whose
            // element is not found are removed by IgnoreNulls.
            var placementInstances = instanceIds
                .Where(x => !String.IsNullOrEmpty(x))
                .Distinct()
                .Select(x => this.data.Document.GetElement(x))
                .IgnoreNulls()
                .ToList();

            // A group join on UniqueId keeps every input id. For example, ids ["a", "", "a", "x"]
            // where only "a" resolves give four rows: a→element, ""→Nothing, a→element, x→Nothing.
            var dics = from id in instanceIds
                       join instance in placementInstances
                           on id equals instance.UniqueId into matchedInstances
                       select new { Id = id, InstanceMaybe = matchedInstances.Select(x => Maybe.AThing(x)).DefaultIfEmpty(Maybe<Element>.Nothing).First() };

            // The result is deferred, so the spaces provider is called once per row each time the
            // result is enumerated, and a repeated id calls it again.
            return from x in (from x in dics
                    select new {
                        // The original id string is returned as given, so the caller can match
                        // each result to its request.
                        InstanceId = x.Id,
                        InSpaceMaybe = x.InstanceMaybe.TakeMaybe(instance =>
                            this.spacesProvider.DetermineSpaceContaining(instance)
                            .Take(space => new RevitSpatialElement(space))
                            .Take(space => this.Container(space, instance)))
                    })
                    select new Tuple<string, Maybe<IModelledSpaceContainer>>(x.InstanceId, x.InSpaceMaybe);
        }


        /// <summary>
        /// Get wrapped modelled space container instance.
        /// </summary>
        private IModelledSpaceContainer Container(RevitSpatialElement space, Element instance)
        {
            // ExtID comes from the space and InstanceExtId from the placing element, which links
            // each container back to the requested id.
            return new ModelledSpaceContainer
            {
                Native = space,
                ExtID = (ModelledRoomExtId)space.UniqueId,
                Key = this.GetKeyValue(space),
                Description = space.Label,
                InstanceExtId = (ModelledInstanceExtId)instance.UniqueId
            };
        }
        /// <summary>
        /// Get value of the room key.
        /// </summary>
        private ModelledRoomKey GetKeyValue(RevitSpatialElement room)
        {
            // Both definitions must be set. If either is missing, the key holds a null value.
            if (this.spaceConfig.KeyAttributeDefinition == null ||  this.spaceConfig.ExternalAttributeKeyDefinition == null)
            {
                return new ModelledRoomKey(null);
            }

            var keyDefinition = this.spaceConfig.ExternalAttributeKeyDefinition;
            // The value is read from the space's parameter that the external key definition
            // describes.
            var keyValue = room.GetElementValue(keyDefinition).Value;
            var key = new ModelledRoomKey(keyValue);

            return key;
        }
    }
}
