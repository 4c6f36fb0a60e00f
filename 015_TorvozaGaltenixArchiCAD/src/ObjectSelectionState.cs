/*
 * Turns the GUIDs of the selected ArchiCAD objects into one ExternalSelection published through
 * the mediator. A repeat of the remembered GUID set is ignored, and an empty set drops the
 * ArchiCAD selections. Otherwise the article link is resolved through the article config's key
 * parameter, then the occurrence link through the occurrence config's key parameter. A missing or
 * conflicting article key clears the selection. UpdateObjectSelectionOnLogin first forgets the
 * remembered GUIDs so the selection is always recomputed.
 */
using AddIns.Frontend.WPF;
using Domain;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Frontend.Infrastructure.Notification;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.ORM;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.ArchiCAD
{
    public class ObjectSelectionState : IAmObjectSelectionState
    {
        private readonly Mediator scope;
        private readonly IInstanceConfigProvider occurrenceConfigProvider;
        private readonly IArticleConfigProvider articleConfigProvider;
        private readonly ICanGetObjectLinkInfo getObjectLinkInfoMethod;
        private readonly ICanGetObjects getObjectsMethod;

        /// <summary>
        /// The GUID set from the last processed call. It is kept without duplicates by
        /// AddRangeUnique and compared on each update.
        /// </summary>
        private readonly IList<string> selectedObjectGuids;

        public ObjectSelectionState(Mediator scope, IArticleConfigProvider articleConfigProvider, 
            ICanGetObjectLinkInfo getObjectLinkInfoMethod,IInstanceConfigProvider occurrenceConfigProvider,
            ICanGetObjects getObjectsMethod)
        {
            this.scope = scope;
            this.articleConfigProvider = articleConfigProvider;
            this.getObjectLinkInfoMethod = getObjectLinkInfoMethod;
            this.occurrenceConfigProvider = occurrenceConfigProvider;
            this.getObjectsMethod = getObjectsMethod;
            selectedObjectGuids = new List<string>();

        }

        public void Reset()
        {
            selectedObjectGuids.Clear();
        }

        public void UpdateObjectSelection(IEnumerable<string> objectGuids)
        {
            // Materialized once because the sequence is enumerated several times below.
            objectGuids = objectGuids.AsList();

            // Order-insensitive: [b,a] after [a,b] counts as unchanged and publishes nothing.
            if (selectedObjectGuids.Count == objectGuids.Count() && objectGuids.All(guid => selectedObjectGuids.Contains(guid))) //if these guids have already been selected
            {
                return;
            }

            if (!objectGuids.Any()) //if there is no selected elem
            {
                // Only clears when something was remembered, so repeated empty selections leave
                // the mediator untouched.
                if (selectedObjectGuids.Any())//if there is something memorized
                {
                    selectedObjectGuids.Clear();
                    ClearObjectSelection(); //all linked are deleted
                }

                return;
            }

            // The memory is updated before the config checks, so a call that returns early still
            // marks these GUIDs as handled.
            selectedObjectGuids.Clear();
            selectedObjectGuids.AddRangeUnique(objectGuids);

            var articleConfig = articleConfigProvider.GetCurrentConfig();

            // Without a complete key definition, the method returns without publishing or clearing
            // anything.
            if (articleConfig.KeyAttributeDefinition?.GaltenixAttributeDefinition == null ||
                articleConfig.KeyAttributeDefinition.ExternalAttributeDefinition == null ||
                articleConfig.GaltenixAttributeKeyDefinition == null)
            {
                return;
            }
                

            var objectToArticleKeyParameterName = articleConfig.KeyAttributeDefinition.ExternalAttributeDefinition.StringId;

            var objectToArticleLinkInfos = objectGuids.Select(x => getObjectLinkInfoMethod.GetObjectLinkInfo(x, objectToArticleKeyParameterName)).ToList();  //objectToArticleLinkInfos now contains the objects with their key parameter
            // Deferred, so each First() below builds a new ACObjectItem from the first link info.
            var selectedObjects = objectToArticleLinkInfos.Select(x => new ACObjectItem(x));

            // One object without the key parameter is enough to drop the whole ArchiCAD selection.
            if (objectToArticleLinkInfos.Any(x => !x.IsKeyParamDefined))
            {
                ClearObjectSelection();
                return;
            }

            // Blank keys are ignored. For example, keys "A", "" and "A" give ["A"] and continue,
            // while "A" and "B" give two keys and clear the selection.
            var distinctKeys = objectToArticleLinkInfos.GroupBy(x => x.KeyParamValue).Select(g => g.Key).Where(key => !string.IsNullOrWhiteSpace(key)).ToList();
            if (distinctKeys.Count > 1)//if the user has selected 2 or more objects whit a differen key number
            {
                ClearObjectSelection();
                return;
            }

            var selectedArticleIdGetter = new GetLinkedDbItem<ACObjectItem, Article>(articleConfig, DbItemMapperBuilder.Create<Article>()); //class to get the linked article for that particular object.

            LinkedItemBase<ACObjectItem, Article> linkedArticle;

            // Every key is blank, so nothing is linked yet. The first object is offered for link
            // creation with no article.
            if (!distinctKeys.Any())
            {    
                linkedArticle = new LinkedItemBase<ACObjectItem, Article>
                {
                    State = LinkedItemStates.LinkingCreation,
                    GaltenixItem = null,
                    ExternalElement = selectedObjects.First()
                };
            }
            else
            {
                // An article found gives a Linked state. Otherwise the result falls back to
                // LinkingCreation, just like the all-blank case.
                var galtenixArticle = selectedArticleIdGetter.GetLinkedItem(new ACObjectItem(objectToArticleLinkInfos.First(x => !string.IsNullOrWhiteSpace(x.KeyParamValue))));//gets the article linked to the first object with a key-parameter

                linkedArticle = galtenixArticle == null
                    ? new LinkedItemBase<ACObjectItem, Article>
                    {
                        State = LinkedItemStates.LinkingCreation,
                        GaltenixItem = null,
                        ExternalElement = selectedObjects.First()
                    }
                    : new LinkedItemBase<ACObjectItem, Article>
                    {
                        State = LinkedItemStates.None | LinkedItemStates.Linked,
                        GaltenixItem = galtenixArticle,
                        ExternalElement = selectedObjects.First()
                    };

            }

            var objectToOccurrenceConfig = occurrenceConfigProvider.GetCurrentConfig();

            // Returning here skips publishing, even though the article link was already resolved.
            if (objectToOccurrenceConfig.KeyAttributeDefinition?.GaltenixAttributeDefinition == null ||
                objectToOccurrenceConfig.KeyAttributeDefinition.ExternalAttributeDefinition == null)
            {
                return;
            }  

            var objectToOccurrenceKeyParameterName = objectToOccurrenceConfig.KeyAttributeDefinition.ExternalAttributeDefinition.StringId;

            // The local function captures linkedArticle and the occurrence key name, so it must
            // run after both are assigned.
            var linkedToOccurenceObject = GetLinkedToOccurenceObject(objectGuids);

            scope.For<ExternalSelection>()
                .Selection.Set(new ExternalSelection(linkedToOccurenceObject, (ILinkedItem<IExternalItem, IParametricItem>)linkedArticle));

            // Each failure (missing key, conflicting keys, all blank, nothing found) pairs the
            // first object with the article item, which may be null. Only a found occurrence
            // replaces it.
            ILinkedItem<IExternalItem, IParametricItem> GetLinkedToOccurenceObject(IEnumerable<string> guids)
            {
                var objectToOccurrenceLinkInfos = guids.Select(x => getObjectLinkInfoMethod.GetObjectLinkInfo(x, objectToOccurrenceKeyParameterName)).ToList();
                var occurrenceObjects = objectToOccurrenceLinkInfos.Select(x => new ACObjectItem(x));

                if (objectToOccurrenceLinkInfos.Any(x => !x.IsKeyParamDefined))
                {
                    return LinkedItemBase.Create<IExternalItem, IParametricItem>(occurrenceObjects.First(), linkedArticle.GaltenixItem);
                }

                var distinctOccurrenceKeys = objectToOccurrenceLinkInfos.GroupBy(x => x.KeyParamValue).Select(g => g.Key).Where(key => !string.IsNullOrWhiteSpace(key)).ToList();
                if (distinctOccurrenceKeys.Count > 1)
                {
                    return LinkedItemBase.Create<IExternalItem, IParametricItem>(occurrenceObjects.First(), linkedArticle.GaltenixItem);
                }

                var selectedOccurrenceGetter = new GetLinkedDbItem<ACObjectItem, Occurrence>(objectToOccurrenceConfig, DbItemMapperBuilder.Create<Occurrence>());

                if (!distinctOccurrenceKeys.Any())
                {
                    return LinkedItemBase.Create<IExternalItem, IParametricItem>(occurrenceObjects.First(), linkedArticle.GaltenixItem);
                }

                var galtenixOccurrence = selectedOccurrenceGetter.GetLinkedItem(new ACObjectItem(objectToOccurrenceLinkInfos.First(x => !string.IsNullOrWhiteSpace(x.KeyParamValue))));

                if (galtenixOccurrence == null)
                {
                    return LinkedItemBase.Create<IExternalItem, IParametricItem>(occurrenceObjects.First(), linkedArticle.GaltenixItem);
                }

                return LinkedItemBase.Create<IExternalItem, IParametricItem>(occurrenceObjects.First(), galtenixOccurrence);
            }
        }


        /// <summary>
        /// Clearing first defeats the unchanged-selection check, so the current host selection is
        /// always processed after login.
        /// </summary>
        public void UpdateObjectSelectionOnLogin()
        {
            var selectedObjects = getObjectsMethod.GetObjects(GetObjectsOption.Selected, String.Empty);

            selectedObjectGuids.Clear();

            UpdateObjectSelection(selectedObjects.Select(x => x.Guid));

        }

        private void ClearObjectSelection()
        {
            var allExternalSelections = scope.For<ExternalSelection>().Selection.Get();
            // When ExternalElements is null, the single ExternalElement decides. Selections that
            // hold no ACObjectItem are kept.
            var acSelection = allExternalSelections.Where(x => x.Item.ExternalElements?.Any(e => e is ACObjectItem) ?? x.Item.ExternalElement is ACObjectItem); //selections that hold an ACObjectItem

            scope.For<ExternalSelection>().Selection.Set(allExternalSelections.Except(acSelection));
        }
    }
}
