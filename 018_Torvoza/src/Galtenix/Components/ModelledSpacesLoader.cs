/*
 * Maps model instance ids to the modelled spaces that contain them, returning each requested id
 * paired with an optional space container. LoadByInstExtIds resolves the distinct non-empty ids
 * against the open document, matches the found elements back to the requested ids by unique id,
 * and passes each found element to DetermineSpace. DetermineSpace asks the spaces provider for the
 * containing Space, wraps it as a RevitSpatialElement and builds the container. The container's
 * key is read from the space using the configured external key attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;
using Infrastructure.Syntax;
using Integration.Components;
using Integration.Components.Concepts;
using Integration.Components.Loading.Modelled;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
using Autodesk.Revit.DB;

namespace Galtenix.Components
{
    public class ModelledSpacesLoader : IModelledSpacesLoader<ModelledSpaceContainer>
    {
        private readonly Torvoza.Galtenix.Revit.Classes.IRevitCommandData data;
        private readonly IAttributeConfigurationExtended spaceConfig;
        private readonly ISpacesProvider spacesProvider;

        public ModelledSpacesLoader(Torvoza.Galtenix.Revit.Classes.IRevitCommandData data,IAttributeConfigurationExtended spaceConfig ,ISpacesProvider spacesProvider )
        {
            this.data = data;
            this.spaceConfig = spaceConfig;
            this.spacesProvider = spacesProvider;
        }
            public  IEnumerable<Tuple<string, Maybe<ModelledSpaceContainer>>> LoadByInstExtIds(
        IEnumerable<string> instanceIds)
            {
                instanceIds = instanceIds.EnumeratedAndVerified("instanceIds");

                // Null and empty ids are skipped and duplicates removed, so each distinct id is
                // looked up in the document only once; lookups that yield no element are dropped.
                var instances = instanceIds.Where(x => string.IsNullOrEmpty(x) == false).Distinct()
                    .Select(x => data.Document.GetElement(x)).IgnoreNulls().ToList();


                // GroupJoin keeps every original id in input order, duplicates included, and gives
                // each the first element whose UniqueId equals it, or Nothing; for ids ["a", "a",
                // ""] with only "a" found, both "a" entries carry the element and "" carries
                // Nothing.
                var zipAttempts = instanceIds.GroupJoin(instances, (id) => id,
                    (Element instance) => instance.UniqueId,
                    (id, matchedInstances) =>
                        new
                        {
                            Id = id,
                            InstanceMaybe =
                            matchedInstances.Select(x => Maybe.AThing(x)).DefaultIfEmpty(Maybe<Element>.Nothing).First()
                        });

                // The query is lazy, so the containing space is determined when the result is
                // enumerated, once per entry, including repeated ids.
                return
                    zipAttempts.Select(
                        (x) =>
                            new { x.Id, InSpaceMaybe = x.InstanceMaybe.TakeMaybe((instance) => DetermineSpace(instance)) })
                        .Select((x) => Tuple.Create(x.Id, x.InSpaceMaybe));
            }

            private Maybe<ModelledSpaceContainer> DetermineSpace(Element instance)
        {
            // Yields Nothing when the provider finds no containing space; otherwise the space is
            // wrapped and turned into a container for this instance.
            var done = spacesProvider.DetermineSpaceContaining(instance)
                .Take((Space space) => new RevitSpatialElement(space))
                .Take((space) => Container(space, instance));
            return done;
        }

        private ModelledSpaceContainer Container(RevitSpatialElement space, Element instance)
        {
            return new ModelledSpaceContainer
            {
                Native = space,
                ExtID = (ModelledRoomExtId)space.UniqueId,
                Key = GetKeyValue(space),
                Description = space.Label,
                InstanceExtId = (ModelledInstanceExtId)instance.UniqueId
            };
        }

        private ModelledRoomKey GetKeyValue(RevitSpatialElement room)
        {
            // The key is null unless both key definitions are configured, although only the
            // external one is read below.
            if (spaceConfig.KeyAttributeDefinition == null || spaceConfig.ExternalAttributeKeyDefinition == null)
            {
                return new ModelledRoomKey(null);
            }
            else
            {
                var extAttDef = spaceConfig.ExternalAttributeKeyDefinition;
                var key = room.GetElementValue(extAttDef).Value;
                return new ModelledRoomKey(key);
            }
        }
    }

    public class ArticlesFromModelLoaderByLinkedItem : IArticlesFromModelLoaderByLinkedItem
    {
        public IEnumerable<INativeArticle> Load(IArticle occurrence)
        {
            throw new NotImplementedException();
        }
    }

}
