using AddIns;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Integration.Concepts;
using Integration.Concepts.Model;
using Languages;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Addins.OccurrenceSync.ViewModel
{
    using Language = Languages.Language;
    /// <summary>
    /// This holds one comparison result and exposes three row lists, linked, only in the model and
    /// only planned, each with its own column manager and counts.
    /// </summary>
    public class OccurrencesSyncFilterResultViewModel<TExternalInstance, TExternalArticle, TExternalRoom> : ViewModelBase
        where TExternalInstance : class, IExternalItem
        where TExternalArticle : class, IExternalItem
        where TExternalRoom : class, IExternalItem
    {
        #region Nested Types

        /// <summary>
        /// The wrapper resolves column definitions to the provider's own definition objects by
        /// string id before reading element values.
        /// </summary>
        public interface IAttributesProvider
        {
            /// <summary>
            /// Gets the attribute on the model instance by its attribute definition identifier (string)
            /// </summary>
            /// <param name="attributeStringId">attribute definition identifier</param>
            /// <returns>model attribute</returns>
            IExternalAttributeDefinition GetExternalInstanceAttribute(string attributeStringId);

            /// <summary>
            /// Gets the attribute on the model Item by its attribute definition identifier (string)
            /// </summary>
            /// <param name="attributeStringId">attribute definition identifier</param>
            /// <returns>model attribute</returns>
            IExternalAttributeDefinition GetExternalArticleAttribute(string attributeStringId);

            /// <summary>
            /// Gets the attribute on the model room by its attribute definition identifier (string)
            /// </summary>
            /// <param name="attributeStringId">attribute definition identifier</param>
            /// <returns>model attribute</returns>
            IExternalAttributeDefinition GetExternalRoomAttribute(string attributeStringId);
        }

        /// <summary>
        /// Linked instances provider
        /// </summary>
        public class LinkedInstancesProvider : IAttributesProvider
        {
            private readonly Dictionary<string, IExternalAttributeDefinition> allExternalInstanceAttributes;
            private readonly Dictionary<string, IExternalAttributeDefinition> allExternalArticleAttributes;
            private readonly Dictionary<string, IExternalAttributeDefinition> allExternalRoomAttributes;
            private readonly Func<TExternalInstance, TExternalArticle> getExternalArticleFunc;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="instanceAttributes">model instance attributes</param>
            /// <param name="articleAttributes">model article attributes</param>
            /// <param name="roomAttributes">model room attributes</param>
            /// <param name="getExternalArticle">get article from instance</param>
            public LinkedInstancesProvider(IEnumerable<IExternalAttributeDefinition> instanceAttributes,
                IEnumerable<IExternalAttributeDefinition> articleAttributes,
                IEnumerable<IExternalAttributeDefinition> roomAttributes,
                Func<TExternalInstance, TExternalArticle> getExternalArticle)
            {
                // ToDictionary throws on a duplicate StringId. Article and room definitions must
                // be unique by id, and instance definitions are de-duplicated by the caller.
                allExternalInstanceAttributes = instanceAttributes.ToDictionary(a => a.StringId);
                allExternalArticleAttributes = articleAttributes.ToDictionary(a => a.StringId);
                allExternalRoomAttributes = roomAttributes.ToDictionary(a => a.StringId);
                getExternalArticleFunc = getExternalArticle;
            }

            /// <summary>
            /// Gets all instance attributes
            /// </summary>
            public IEnumerable<IExternalAttributeDefinition> ExternalInstanceAttributes
            {
                get { return allExternalInstanceAttributes.Values; }
            }

            /// <summary>
            /// Gets all article attributes
            /// </summary>
            public IEnumerable<IExternalAttributeDefinition> ExternalArticleAttributes
            {
                get { return allExternalArticleAttributes.Values; }
            }

            /// <summary>
            /// Gets all room attributes
            /// </summary>
            public IEnumerable<IExternalAttributeDefinition> ExternalRoomAttributes
            {
                get { return allExternalRoomAttributes.Values; }
            }

            #region Get instance view models

            /// <summary>
            /// Gets all linked instances.
            /// </summary>
            /// <param name="matchedInstancesInRooms">linked instances in room</param>
            /// <returns>all linked instances</returns>
            public IEnumerable<LinkedOccurrenceWrapper> GetWrappedInstances(
                IEnumerable<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>
                    > matchedInstancesInRooms)
            {
                // Each room container is flattened into rows. The enumeration is lazy, and the
                // view model properties materialize it with ToList.
                return
                    matchedInstancesInRooms.SelectMany(
                        g => LinkedOccurrenceWrapper.WrapArticleInRoomLinkedItems(g, this, getExternalArticleFunc));
            }

            /// <summary>
            /// Gets the instances only in the GaltenixFacade.
            /// </summary>
            /// <param name="matchedInstancesInRoom">The matched instances in room.</param>
            /// <returns>
            /// instances only in the GaltenixFacade
            /// </returns>
            public IEnumerable<LinkedOccurrenceWrapper> GetWrappedInstancesOnlyInGaltenix(
                IEnumerable<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>>
                    matchedInstancesInRoom)
            {
                // Only occurrences left unmatched in each room are wrapped here. No model function
                // is needed because there is no instance.
                return
                    matchedInstancesInRoom.SelectMany(
                        g => LinkedOccurrenceWrapper.WrapArticleInRoomOnlyInGaltenixItems(g, this));
            }

            /// <summary>
            /// Gets the wrapped instances only in model.
            /// </summary>
            /// <param name="matchedInstancesInRoom">The matched instances in room.</param>
            /// <returns>
            /// instances only in model
            /// </returns>
            public IEnumerable<LinkedOccurrenceWrapper> GetWrappedInstancesOnlyInModel(
                IEnumerable<MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>>
                    matchedInstancesInRoom)
            {
                // This takes both groups without an occurrence and unmatched instances, using the
                // function to find each instance's model article.
                return
                    matchedInstancesInRoom.SelectMany(
                        g => LinkedOccurrenceWrapper.WrapArticleInRoomOnlyInModelItems(g, this, getExternalArticleFunc));
            }

            #endregion

            /// <summary>
            /// Gets the attribute on the model instance by its attribute definition identifier (string)
            /// </summary>
            /// <param name="attributeStringId">attribute definition identifier</param>
            /// <returns>model attribute</returns>
            public IExternalAttributeDefinition GetExternalInstanceAttribute(string attributeStringId)
            {
                // This throws KeyNotFoundException for an id not passed in at construction.
                // Columns are built only from these same definitions, so the ids from the grid
                // match.
                return allExternalInstanceAttributes[attributeStringId];
            }

            /// <summary>
            /// Gets the attribute on the model Item by its attribute definition identifier (string)
            /// </summary>
            /// <param name="attributeStringId">attribute definition identifier</param>
            /// <returns>model attribute</returns>
            public IExternalAttributeDefinition GetExternalArticleAttribute(string attributeStringId)
            {
                return allExternalArticleAttributes[attributeStringId];
            }

            /// <summary>
            /// Gets the attribute on the model room by its attribute definition identifier (string)
            /// </summary>
            /// <param name="attributeStringId">attribute definition identifier</param>
            /// <returns>model attribute</returns>
            public IExternalAttributeDefinition GetExternalRoomAttribute(string attributeStringId)
            {
                return allExternalRoomAttributes[attributeStringId];
            }
        }

        /// <summary>
        /// Wrapper class to visualize an instance in a room. When the instance has not yet been linked with a occurrence,
        /// the related occurrence properties are null;
        /// </summary>
        public class LinkedOccurrenceWrapper
        {
            private readonly IAttributesProvider externalAttributesProvider;

            /// <summary>
            /// The constructor is private, so instances are created only by the static Wrap
            /// methods, which set every property through initializers.
            /// </summary>
            private LinkedOccurrenceWrapper(IAttributesProvider attributesProvider)
            {
                this.externalAttributesProvider = attributesProvider;
            }

            /// <summary>
            /// Gets the room in database.
            /// </summary>
            /// <value>
            /// The room in database.
            /// </value>
            public AbstractRoom RoomInDb { get; private set; }

            /// <summary>
            /// Gets the room in model.
            /// </summary>
            /// <value>
            /// The room in model.
            /// </value>
            public TExternalRoom RoomInModel { get; private set; }

            /// <summary>
            /// Gets the article in database.
            /// </summary>
            /// <value>
            /// The article in database.
            /// </value>
            public Article ArticleInDb { get; private set; }

            /// <summary>
            /// Gets the article in model.
            /// </summary>
            /// <value>
            /// The article in model.
            /// </value>
            public TExternalArticle ArticleInModel { get; private set; }

            /// <summary>
            /// Gets the occurrence in database.
            /// </summary>
            /// <value>
            /// The occurrence in database.
            /// </value>
            public IAmPlannedOccurrence OccurrenceInDb { get; private set; }

            /// <summary>
            /// Gets the instance in model.
            /// </summary>
            /// <value>
            /// The instance in model.
            /// </value>
            public TExternalInstance InstanceInModel { get; private set; }

            /// <summary>
            /// Gets the planned occurrence state.
            /// </summary>
            public LinkedItemStates State { get; private set; }

            /// <summary>
            /// Gets the state label to visualize the state.
            /// </summary>
            public string StateLabel { get; private set; }

            #region State specific wrapper methods

            /// <summary>
            /// Creates wrapped instances in rooms in various states.
            /// </summary>
            /// <param name="matchedInRoomInstances">instances in a room whose state should be evaluated</param>
            /// <param name="attributesProvider">instance- and article-attributes</param>
            /// <param name="getExternalArticle">get article function</param>
            /// <returns>all wrapped instances in rooms</returns>
            public static IEnumerable<LinkedOccurrenceWrapper> WrapArticleInRoomLinkedItems(
                MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>
                    matchedInRoomInstances, IAttributesProvider attributesProvider,
                Func<TExternalInstance, TExternalArticle> getExternalArticle)
            {
                // Two passes build the linked list. The first yields instances linked to the
                // group's occurrence, labelled "Linked". The second yields instances in groups
                // that do have an occurrence but are not linked to it, labelled "Matched" or
                // "Matched ambiguously". Groups whose GaltenixItem is null are left to
                // WrapArticleInRoomOnlyInModelItems, so no instance appears in both lists.
                return matchedInRoomInstances.MatchedArticlesContent
                    .SelectMany(articleContent => articleContent.MatchedGroupsOfInstances.Where(occurrenceContent =>
                            occurrenceContent.GaltenixItem != null &&
                            occurrenceContent.GroupsOfExternalItems.Any(groupOfInstances =>
                                groupOfInstances.GetLinkedTo(occurrenceContent.GaltenixItem).Any()))
                        .SelectMany(occurrenceContent => occurrenceContent.GroupsOfExternalItems
                            .SelectMany(
                                groupOfInstances => groupOfInstances.GetLinkedTo(occurrenceContent.GaltenixItem)
                                    .Select(instance =>
                                    {
                                        // The deviation text is rebuilt for every instance from
                                        // the same occurrence group, so all instances of one
                                        // occurrence carry the same suffix. For example, two
                                        // instance groups and a surplus give "Linked (should be
                                        // split, quantity is different)".
                                        string qtyString = string.Empty;
                                        StringBuilder deviation = new StringBuilder();
                                        // More than one group of external items under one
                                        // occurrence is reported as "should be split". A single
                                        // group adds nothing here.
                                        if (occurrenceContent.GroupsOfExternalItems.Count() > 1)
                                        {
                                            deviation.Append(qtyString).Append("should be split");
                                            // The separator is set only after the first phrase, so
                                            // a lone quantity deviation reads "(quantity is
                                            // different)" with no leading comma.
                                            qtyString = ", ";
                                        }
                                        // Any nonzero surplus or shortage marks the quantity as
                                        // different. Equal counts on both sides add no text.
                                        if (occurrenceContent.InstancesSurplus > 0 ||
                                            occurrenceContent.InstancesShortage > 0)
                                        {
                                            deviation.Append(qtyString).Append("quantity is different");
                                        }
                                        // ArticleInModel comes from the instance through the
                                        // supplied function, not from the matched article.
                                        // Instances of one article row can therefore show
                                        // different model articles.
                                        return
                                            new LinkedOccurrenceWrapper(attributesProvider)
                                            {
                                                RoomInDb = matchedInRoomInstances.MatchedRoom.GaltenixItem,
                                                RoomInModel = matchedInRoomInstances.MatchedRoom.ExternalElement,
                                                ArticleInDb = (articleContent.MatchedArticle).GaltenixItem,
                                                ArticleInModel = getExternalArticle(instance),
                                                OccurrenceInDb = occurrenceContent.GaltenixItem,
                                                InstanceInModel = instance,
                                                State = LinkedItemStates.Linked,
                                                StateLabel =
                                                    "Linked" +
                                                    (string.IsNullOrEmpty(deviation.ToString())
                                                        ? string.Empty
                                                        : string.Format(" ({0})", deviation))
                                            };
                                    }))))
                    .Concat(matchedInRoomInstances.MatchedArticlesContent.SelectMany(articleContent =>
                        articleContent.MatchedGroupsOfInstances.Where(occurrenceContent =>
                                occurrenceContent.GaltenixItem != null && occurrenceContent.GroupsOfExternalItems.Any(
                                    groupOfInstances => groupOfInstances.NotLinkedInstances.Any()))
                            .SelectMany(
                                occurrenceContent =>
                                    occurrenceContent.GroupsOfExternalItems.SelectMany(
                                        groupOfInstances => groupOfInstances.NotLinkedInstances.Select(instance =>
                                        {
                                            // This repeats the deviation rules of the linked pass,
                                            // so matched and linked rows of the same occurrence
                                            // show the same suffix.
                                            string qtyString = string.Empty;
                                            StringBuilder deviation = new StringBuilder();
                                            if (occurrenceContent.GroupsOfExternalItems.Count() > 1)
                                            {
                                                deviation.Append(qtyString).Append("should be split");
                                                qtyString = ", ";
                                            }
                                            if (occurrenceContent.InstancesSurplus > 0 ||
                                                occurrenceContent.InstancesShortage > 0)
                                            {
                                                deviation.Append(qtyString).Append("quantity is different");
                                            }
                                            // State is MatchedLinked and OccurrenceInDb is set,
                                            // but the instance is not yet linked. IsAmbiguous only
                                            // changes the label prefix.
                                            return
                                                new LinkedOccurrenceWrapper(attributesProvider)
                                                {
                                                    RoomInDb = matchedInRoomInstances.MatchedRoom.GaltenixItem,
                                                    RoomInModel = matchedInRoomInstances.MatchedRoom.ExternalElement,
                                                    ArticleInDb = (articleContent.MatchedArticle).GaltenixItem,
                                                    ArticleInModel = getExternalArticle(instance),
                                                    OccurrenceInDb = occurrenceContent.GaltenixItem,
                                                    InstanceInModel = instance,
                                                    State = LinkedItemStates.MatchedLinked,
                                                    StateLabel =
                                                        (occurrenceContent.IsAmbiguous
                                                            ? "Matched ambiguously"
                                                            : "Matched") +
                                                        (string.IsNullOrEmpty(deviation.ToString())
                                                            ? string.Empty
                                                            : string.Format(" ({0})", deviation))
                                                };
                                        })))));
            }

            /// <summary>
            /// Creates wrapped instances in rooms in various states.
            /// </summary>
            /// <param name="matchedInRoomInstances">instances in a room whose state should be evaluated</param>
            /// <param name="attributesProvider">instance- and article-attributes</param>
            /// <param name="getExternalArticle">get article function</param>
            /// <returns>all wrapped instances in rooms</returns>
            public static IEnumerable<LinkedOccurrenceWrapper> WrapArticleInRoomOnlyInModelItems(
                MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>
                    matchedInRoomInstances,
                IAttributesProvider attributesProvider, Func<TExternalInstance, TExternalArticle> getExternalArticle)
            {
                // Model-only rows come from two sources. The first is instance groups with no
                // occurrence (OnlyInModel). The second is the article's unmatched instances
                // (NotMatched). OccurrenceInDb is always null in both, so occurrence columns stay
                // empty.
                return matchedInRoomInstances.MatchedArticlesContent
                    .SelectMany(articleContent =>
                        articleContent.MatchedGroupsOfInstances.Where(matchedOccurrence =>
                                matchedOccurrence.GaltenixItem == null)
                            .SelectMany(matchedOccurrence =>
                                matchedOccurrence.GroupsOfExternalItems.SelectMany(
                                    groupsOfInstances => groupsOfInstances)
                                    .Select(instance =>
                                        new LinkedOccurrenceWrapper(attributesProvider)
                                        {
                                            RoomInDb = matchedInRoomInstances.MatchedRoom.GaltenixItem,
                                            RoomInModel = matchedInRoomInstances.MatchedRoom.ExternalElement,
                                            ArticleInDb = (articleContent.MatchedArticle).GaltenixItem,
                                            ArticleInModel = getExternalArticle(instance),
                                            OccurrenceInDb = null,
                                            InstanceInModel = instance,
                                            State = LinkedItemStates.OnlyInModel,
                                            StateLabel = "Not planned in galteNix"
                                        })))
                    .Concat(matchedInRoomInstances.MatchedArticlesContent.SelectMany(articleContent =>
                        articleContent.UnmatchedInstances.Select(instance =>
                            new LinkedOccurrenceWrapper(attributesProvider)
                            {
                                RoomInDb = matchedInRoomInstances.MatchedRoom.GaltenixItem,
                                RoomInModel = matchedInRoomInstances.MatchedRoom.ExternalElement,
                                ArticleInDb = (articleContent.MatchedArticle).GaltenixItem,
                                ArticleInModel = getExternalArticle(instance),
                                OccurrenceInDb = null,
                                InstanceInModel = instance,
                                State = LinkedItemStates.NotMatched,
                                StateLabel = "Not matched"
                            })));
            }

            /// <summary>
            /// Creates wrapped instances in rooms in various states.
            /// </summary>
            /// <param name="matchedInRoomInstances">instances in a room whose state should be evaluated</param>
            /// <param name="attributesProvider">instance- and article-attributes</param>
            /// <returns>all wrapped instances in rooms</returns>
            public static IEnumerable<LinkedOccurrenceWrapper> WrapArticleInRoomOnlyInGaltenixItems(
                MatchedInstancesInRoomContainer<TExternalInstance, TExternalArticle, TExternalRoom>
                    matchedInRoomInstances,
                IAttributesProvider attributesProvider)
            {
                // Each unmatched occurrence becomes one row with no model instance. Instance
                // attribute columns are then null through the guard in
                // GetExternalInstanceAttributeByName.
                return matchedInRoomInstances.MatchedArticlesContent.SelectMany(articleContent =>
                    articleContent.UnmatchedOccurrences.Select(occurrence =>
                            new LinkedOccurrenceWrapper(attributesProvider)
                            {
                                RoomInDb = matchedInRoomInstances.MatchedRoom.GaltenixItem,
                                RoomInModel = matchedInRoomInstances.MatchedRoom.ExternalElement,
                                ArticleInDb = (articleContent.MatchedArticle).GaltenixItem,
                                ArticleInModel =
                                    (articleContent.MatchedArticle).ExternalElement ??
                                    (articleContent.MatchedArticle).ExternalElements.FirstOrDefault(),
                                OccurrenceInDb = occurrence,
                                InstanceInModel = null,
                                State = LinkedItemStates.NotMatched,
                                StateLabel = "Not matched"
                            }
                    ));
            }

            #endregion

            /// <summary>
            /// Gets the instance's attribute value.
            /// </summary>
            /// <param name="externalAttributeName">Name of the external attribute definition.</param>
            /// <returns>instance's attribute value</returns>
            public object GetExternalInstanceAttributeByName(IExternalAttributeDefinition externalAttributeName)
            {
                // The null check covers rows without a model instance. A definition whose StringId
                // is missing from the provider still throws from the dictionary lookup.
                return InstanceInModel == null
                    ? null
                    : InstanceInModel.GetElementValue(
                        externalAttributesProvider.GetExternalInstanceAttribute(externalAttributeName.StringId)).Value;
            }

            /// <summary>
            /// Gets the article's attribute value.
            /// </summary>
            /// <param name="externalAttributeName">Name of the external attribute definition.</param>
            /// <returns>article's attribute value</returns>
            public object GetExternalArticleAttributeByName(IExternalAttributeDefinition externalAttributeName)
            {
                // The model article is null for unmatched occurrences whose article has no
                // external element, so this returns null for them instead of calling into the
                // element.
                return ArticleInModel == null
                    ? null
                    : ArticleInModel.GetElementValue(
                        externalAttributesProvider.GetExternalArticleAttribute(externalAttributeName.StringId)).Value;
            }

            /// <summary>
            /// Gets the room's attribute value.
            /// </summary>
            /// <param name="externalAttributeName">Name of the external attribute definition.</param>
            /// <returns>room's attribute value</returns>
            public object GetExternalRoomAttributeByName(IExternalAttributeDefinition externalAttributeName)
            {
                // The lookup goes through the provider's own definition for the StringId, not the
                // one passed in. Columns built from another definition object with the same id
                // therefore read the same value.
                return RoomInModel == null
                    ? null
                    : RoomInModel.GetElementValue(
                        externalAttributesProvider.GetExternalRoomAttribute(externalAttributeName.StringId)).Value;
            }
        }

        #endregion

        /// <summary>
        /// This tag goes into every column manager key, and changing it changes the key under which
        /// layouts are stored.
        /// </summary>
        private const string FilterViewTagName = "InstancesVsOccurrences";
        private readonly MatchedInstancesContainer<TExternalInstance, TExternalArticle, TExternalRoom> result;
        private readonly LinkedInstancesProvider descriptiveItemsProvider;
        private readonly Dictionary<string, string> defaultExternalRoomAttributes;
        private readonly Dictionary<string, string> defaultExternalArticleAttributes;
        private readonly Dictionary<string, string> defaultInstanceModelAttributes;
        private DelegateCommand refreshCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="OccurrencesSyncFilterResultViewModel{TExternalInstance, TExternalArticle, TExternalRoom}"/> class.
        /// </summary>
        /// <param name="getExternalInstanceType">get external Article</param>
        /// <param name="result">result container</param>
        /// <param name="instanceAttributeManager">instance attribute manager</param>
        /// <param name="externalArticleAttributes">external Article attributes</param>
        /// <param name="externalRoomAttributes">external room attributes</param>
        /// <param name="defaultRoomModelAttributes">default room model attributes</param>
        /// <param name="defaultArticleModelAttributes">default Article model attributes</param>
        /// <param name="defaultInstanceModelAttributes">default instance model attributes</param>
        /// <param name="galtenixOnlyColumnBuilder">galtenix item only column builder</param>
        /// <param name="linkedItemsColumnBuilder">linked item column builder</param>
        /// <param name="externalColumnBuilder">external item only column builder</param>
        /// <param name="externalAppName">name of external app</param>
        public OccurrencesSyncFilterResultViewModel(Func<TExternalInstance, TExternalArticle> getExternalInstanceType,
            MatchedInstancesContainer<TExternalInstance, TExternalArticle, TExternalRoom> result,
            IExternalAttributeManager instanceAttributeManager,
            IEnumerable<IExternalAttributeDefinition> externalArticleAttributes,
            IEnumerable<IExternalAttributeDefinition> externalRoomAttributes,
            Dictionary<string, string> defaultRoomModelAttributes,
            Dictionary<string, string> defaultArticleModelAttributes,
            Dictionary<string, string> defaultInstanceModelAttributes,
            IColumnBuilder<Occurrence> galtenixOnlyColumnBuilder,
            IColumnBuilder<Occurrence> linkedItemsColumnBuilder,
            IColumnBuilder externalColumnBuilder, string externalAppName)
        {
            this.result = result;
            this.defaultExternalArticleAttributes = defaultArticleModelAttributes;
            this.defaultInstanceModelAttributes = defaultInstanceModelAttributes;
            this.defaultExternalRoomAttributes = defaultRoomModelAttributes;
            ExternalAppName = externalAppName;
            // Instance definitions may repeat a StringId. Only the first per id is kept, because
            // LinkedInstancesProvider builds a dictionary and ToDictionary throws on duplicate
            // keys.
            var externalItemAttributes =
                instanceAttributeManager.GetAllExternalAttributeDefinitions()
                    .ToLookup(a => a.StringId)
                    .Select(g => g.First());

            // The provider must exist before the column managers below, because registering
            // columns enumerates its attribute collections.
            descriptiveItemsProvider = new LinkedInstancesProvider(externalItemAttributes, externalArticleAttributes,
                externalRoomAttributes, getExternalInstanceType);

            // Each list gets its own builder and its own column manager key, so column choices are
            // stored per list.
            OnlyInGaltenixItemsColumns = GetGaltenixOnlyColumns(galtenixOnlyColumnBuilder);
            LinkedItemsColumns = GetLinkedColumns(linkedItemsColumnBuilder);
            OnlyInModelItemsColumns = GetModelOnlyColumns(externalColumnBuilder);
        }

        #region Properties

        /// <summary>
        /// Gets the linked items.
        /// </summary>
        public IEnumerable<LinkedOccurrenceWrapper> LinkedItems
        {
            // Every read rebuilds the wrappers from the result, so raising a change notification
            // for this property re-evaluates the list.
            get { return descriptiveItemsProvider.GetWrappedInstances(result.MatchedRooms).ToList(); }
        }

        /// <summary>
        /// Gets matched galteNix Only items.
        /// </summary>
        public IEnumerable<LinkedOccurrenceWrapper> OnlyInGaltenixItems
        {
            // This is rebuilt on each read, like LinkedItems.
            get { return descriptiveItemsProvider.GetWrappedInstancesOnlyInGaltenix(result.MatchedRooms).ToList(); }
        }

        /// <summary>
        /// Gets matched model Only items.
        /// </summary>
        public IEnumerable<LinkedOccurrenceWrapper> OnlyInModelItems
        {
            // This is rebuilt on each read, like LinkedItems.
            get { return descriptiveItemsProvider.GetWrappedInstancesOnlyInModel(result.MatchedRooms).ToList(); }
        }

        #region General counting properties

        /// <summary>
        /// Gets the linked external instances count.
        /// </summary>
        public int LinkedExternalInstancesCount
        {
            get { return result.LinkedInstancesCount; }
        }

        /// <summary>
        /// Gets the linked db occurrences count.
        /// </summary>
        public int LinkedDbOccurrencesCount
        {
            get { return result.LinkedOccurrencesCount; }
        }

        /// <summary>
        /// Gets the matched external instances count.
        /// </summary>
        public int MatchedExternalInstancesCount
        {
            get { return result.MatchedNotLinkedInstancesCount; }
        }

        /// <summary>
        /// Gets the matched db occurrences count.
        /// </summary>
        public int MatchedDbOccurrencesCount
        {
            get { return result.MatchedNotLinkedOccurrencesCount; }
        }

        /// <summary>
        /// Gets the model instances count.
        /// </summary>
        public int OnlyInModelInstancesCount
        {
            get { return result.OnlyExternalInstancesCount; }
        }

        /// <summary>
        /// Gets the GaltenixFacade occurrences count.
        /// </summary>
        public int OnlyInDbOccurrencesCount
        {
            get { return result.OnlyOccurrencesCount; }
        }
        #endregion

        #region Column managers

        public IColumnManager<Occurrence> LinkedItemsColumns { get; private set; }
        public IColumnManager<Occurrence> OnlyInGaltenixItemsColumns { get; private set; }
        public IColumnManager OnlyInModelItemsColumns { get; private set; }
        #endregion

        #region Commands
        /// <summary>
        /// Method, which is invoked if the refresh button is clicked.
        /// </summary>
        public DelegateCommand RefreshListViewCommand
        {
            // The command is created on first access and reused afterwards.
            get { return refreshCommand ?? (refreshCommand = new DelegateCommand(RefreshListView)); }
        }

        #endregion

        /// <summary>
        /// Gets the name of the external app.
        /// </summary>
        public string ExternalAppName { get; private set; }

        #endregion

        #region Private and protected methods

        /// <summary>
        /// Refreshes instance lists.
        /// </summary>
        /// <param name="objParam">object</param>
        public void RefreshListView(object objParam)
        {
            // Only LinkedItems is re-read by bindings here. The other lists keep their current
            // contents.
            OnPropertyChanged("LinkedItems");
        }

        /// <summary>
        /// Initialize the grid control.
        /// </summary>
        /// <param name="methodName">method name of linked item(for property editing in grid list view)</param>
        /// <param name="groupNamePrefix">group name prefix</param>
        /// <param name="attributeDefinition">attribute definition</param>
        /// <param name="isDefault">true if is default column</param>
        /// <param name="alternativeName">alternative column name</param>
        /// <param name="adjustedWidth">adjusted with</param>
        /// <returns>GridListColumnDefinition</returns>
        private GridListColumnDefinition GetExternalItemColumn(
            string methodName,
            string groupNamePrefix,
            IExternalAttributeDefinition attributeDefinition,
            bool isDefault = false,
            string alternativeName = null,
            int? adjustedWidth = null)
        {
            // When no alternative name is given, or it is empty, the header falls back to the
            // definition's label. The definition's StringId identifies the column.
            return new GridListColumnDefinition(
                methodName,
                attributeDefinition,
                string.IsNullOrEmpty(alternativeName) ? attributeDefinition.Label : alternativeName,
                attributeDefinition.StringId)
            {
                GroupName =
                    (groupNamePrefix ?? string.Empty) + (string.IsNullOrEmpty(groupNamePrefix) ? string.Empty : ": ") +
                    attributeDefinition.GroupLabel,
                IncludeOption = isDefault ? ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON : ListViewColumnIncludeOption.OPTIONAL_DEFAULT_OFF,
                DefaultWidth = adjustedWidth == null ? 100 : adjustedWidth.GetValueOrDefault()
            };
        }

        /// <summary>
        /// Gets the model only columns.
        /// </summary>
        /// <param name="columnBuilder">column builder</param>
        /// <returns>model only columns</returns>
        private IColumnManager GetModelOnlyColumns(IColumnBuilder columnBuilder)
        {
            // Defaults are registered first, room, item type and instance in that order, to fix
            // the initial column order. Extra columns follow.
            RegisterDefaultExternalRoomColumns(columnBuilder);
            RegisterDefaultExternalItemTypeColumns(columnBuilder);
            RegisterDefaultExternalItemInstanceColumns(columnBuilder);

            // add column to column builder
            RegisterNonDefaultExternalRoomColumns(columnBuilder);
            RegisterNonDefaultExternalItemTypeColumns(columnBuilder);
            RegisterNonDefaultExternalInstanceColumns(columnBuilder);

            // return column manager
            return columnBuilder.CreateColumnManager("_SyncMatchPreview_" + FilterViewTagName + "_OnlyInModel");
        }

        /// <summary>
        /// Gets the galtenix only columns.
        /// </summary>
        /// <param name="columnBuilder">column builder</param>
        /// <returns>galtenix only columns</returns>
        private IColumnManager<Occurrence> GetGaltenixOnlyColumns(IColumnBuilder<Occurrence> columnBuilder)
        {
            // default room
            columnBuilder.SetDefaultColumn<Room, string>(o => o.Room, r => r.RoomFunctionNumber);

            // default article
            columnBuilder.SetDefaultColumn<Article, string>(o => o.Article, a => a.Number);
            columnBuilder.SetDefaultColumn<Article, string>(o => o.Article, a => a.Name);

            // default quantity
            columnBuilder.SetDefaultColumn<int>(o => o.Quantity);

            // return column manager
            return columnBuilder.CreateColumnManager(ExternalAppName + "_SyncMatchPreview_" + FilterViewTagName + "_OnlyInGaltenix");
        }

        /// <summary>
        /// Gets the linked columns.
        /// </summary>
        /// <param name="columnBuilder">column builder</param>
        /// <returns>linked columns</returns>
        private IColumnManager<Occurrence> GetLinkedColumns(IColumnBuilder<Occurrence> columnBuilder)
        {
            // The calls are interleaved so model room columns sit before the database room, and
            // model item type columns before the database article.
            RegisterDefaultExternalRoomColumns(columnBuilder);

            // default room
            columnBuilder.SetDefaultColumn<Room, string>(o => o.Room, r => r.RoomFunctionNumber);

            RegisterDefaultExternalItemTypeColumns(columnBuilder);

            // default article
            columnBuilder.SetDefaultColumn<Article, string>(o => o.Article, a => a.Number);
            columnBuilder.SetDefaultColumn<Article, string>(o => o.Article, a => a.Name);

            // default quantity
            columnBuilder.SetDefaultColumn<int>(o => o.Quantity);

            RegisterDefaultExternalItemInstanceColumns(columnBuilder);
            // The state label column follows the instance columns, and all non-default columns
            // come after it.
            RegisterLinkStatusColumn(columnBuilder);

            RegisterNonDefaultExternalRoomColumns(columnBuilder);
            RegisterNonDefaultExternalItemTypeColumns(columnBuilder);
            RegisterNonDefaultExternalInstanceColumns(columnBuilder);

            // return column manager
            return columnBuilder.CreateColumnManager(ExternalAppName + "_SyncMatchPreview_" + FilterViewTagName + "_Linked");
        }

        /// <summary>
        /// Registers the non default external room columns.
        /// </summary>
        /// <param name="columnBuilder">column builder</param>
        private void RegisterNonDefaultExternalRoomColumns(IColumnBuilder columnBuilder)
        {
            // Attributes whose id is a key in the default map are registered as defaults
            // elsewhere. Here only the remaining ones are offered as extras, so no column is added
            // twice.
            foreach (
                var columnDefinition in
                    descriptiveItemsProvider.ExternalRoomAttributes.Where(
                        a => !defaultExternalRoomAttributes.ContainsKey(a.StringId)))
            {
                // The method name string is resolved by the grid at run time and must match the
                // wrapper method's name exactly.
                columnBuilder.AddExtraColumn(
                    GetExternalItemColumn("GetExternalRoomAttributeByName", ExternalAppName + " Room",
                        columnDefinition));
            }
        }

        /// <summary>
        /// Registers the non default external item columns.
        /// </summary>
        /// <param name="columnBuilder">column builder</param>
        private void RegisterNonDefaultExternalItemTypeColumns(IColumnBuilder columnBuilder)
        {
            foreach (
                var columnDefinition in
                    descriptiveItemsProvider.ExternalArticleAttributes.Where(
                        a => !defaultExternalArticleAttributes.ContainsKey(a.StringId)))
            {
                // Extra item type columns read through GetExternalArticleAttributeByName and are
                // grouped under "Item Type".
                columnBuilder.AddExtraColumn(
                    GetExternalItemColumn("GetExternalArticleAttributeByName", ExternalAppName + " Item Type",
                        columnDefinition));
            }
        }

        /// <summary>
        /// Registers the non default external instance columns.
        /// </summary>
        /// <param name="columnBuilder">column builder</param>
        private void RegisterNonDefaultExternalInstanceColumns(IColumnBuilder columnBuilder)
        {
            foreach (
                var columnDefinition in
                    descriptiveItemsProvider.ExternalInstanceAttributes.Where(
                        a => !defaultInstanceModelAttributes.ContainsKey(a.StringId)))
            {
                // Extra instance columns read through GetExternalInstanceAttributeByName.
                columnBuilder.AddExtraColumn(
                    GetExternalItemColumn("GetExternalInstanceAttributeByName", ExternalAppName + " Item Instance",
                        columnDefinition));
            }
        }


        /// <summary>
        /// Registers the link status column.
        /// </summary>
        /// <param name="columnBuilder">The column builder.</param>
        private void RegisterLinkStatusColumn(IColumnBuilder columnBuilder)
        {
            // add default column to column builder
            columnBuilder.SetDefaultColumn(new GridListColumnDefinition("StateLabel", Language.GetLang("LANG_LINK_STATUS"))
            {
                GroupName = Language.GetLang("LANG_LINK_STATUS"),
            });
        }

        /// <summary>
        /// Registers the default external item columns.
        /// </summary>
        /// <param name="columnBuilder">column builder</param>
        private void RegisterDefaultExternalItemTypeColumns(IColumnBuilder columnBuilder)
        {
            // Only attributes present in both the provider and the default map become defaults.
            // Map entries with no matching attribute are skipped.
            foreach (
                var columnDefinition in
                    descriptiveItemsProvider.ExternalArticleAttributes.Where(
                        a => defaultExternalArticleAttributes.ContainsKey(a.StringId)))
            {
                // The default map's value is used as the header. An empty value falls back to the
                // attribute label.
                columnBuilder.SetDefaultColumn(
                    GetExternalItemColumn("GetExternalArticleAttributeByName", ExternalAppName + " Item Type",
                        columnDefinition,
                        true, defaultExternalArticleAttributes[columnDefinition.StringId]));
            }
        }

        /// <summary>
        /// Registers the default external room columns.
        /// </summary>
        /// <param name="columnBuilder">column builder</param>
        private void RegisterDefaultExternalRoomColumns(IColumnBuilder columnBuilder)
        {
            foreach (
                var columnDefinition in
                    descriptiveItemsProvider.ExternalRoomAttributes.Where(
                        a => defaultExternalRoomAttributes.ContainsKey(a.StringId)))
            {
                // Room defaults take their header from the room default map.
                columnBuilder.SetDefaultColumn(
                    GetExternalItemColumn("GetExternalRoomAttributeByName", ExternalAppName + " Room", columnDefinition,
                        true, defaultExternalRoomAttributes[columnDefinition.StringId]));
            }
        }

        /// <summary>
        /// Registers the default external item instance columns.
        /// </summary>
        /// <param name="columnBuilder">column builder</param>
        private void RegisterDefaultExternalItemInstanceColumns(IColumnBuilder columnBuilder)
        {
            foreach (
                var columnDefinition in
                    descriptiveItemsProvider.ExternalInstanceAttributes.Where(
                        a => defaultInstanceModelAttributes.ContainsKey(a.StringId)))
            {
                // Instance defaults take their header from the instance default map.
                columnBuilder.SetDefaultColumn(
                    GetExternalItemColumn("GetExternalInstanceAttributeByName",
                        ExternalAppName + " Item Instance", columnDefinition, true,
                        defaultInstanceModelAttributes[columnDefinition.StringId]));
            }
        }

        #endregion
    }
}
