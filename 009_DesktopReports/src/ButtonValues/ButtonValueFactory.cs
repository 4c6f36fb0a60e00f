/*
 * Builds IButtonValue objects for report parameter buttons, keyed by a command id, either from
 * saved expression strings or from the items a user picked in a selection dialog. One dictionary,
 * built per instance, pairs each command id with a helper that holds up to four delegates, one per
 * input shape. Every public GetButtonValue overload takes the same path: look up the command id,
 * return null if it is unknown, otherwise widen the input to object and invoke the matching
 * delegate. The table is never changed after construction, so calls can come in any order.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.DynGui.GuiElements;
using Domain;

namespace Desktop.Reports.ButtonValues
{
    /// <summary>
    /// Holds no state besides the lookup table. The caller picks the overload that matches the data
    /// it has, and the command id decides which kind of button value comes back.
    /// </summary>
    public  class ButtonValueFactory
    {
        /// <summary>
        /// Keys use the default ordinal, case-sensitive string comparer, so ids must match exactly
        /// (ChooseRfpView and ChooseRFPFlag differ in case). The collection initializer calls Add,
        /// so a repeated key would throw ArgumentException when the factory is constructed. Several
        /// ids share one button value type and pass their own id, plus fixed strings for flags and
        /// classifications, as leading arguments. For example, the four standard-room ids all build
        /// RoomTemplateButtonValue and differ only in that first string. ChooseRfpView and
        /// ChooseRoomFunctionStructureDepth keep only the first selected item. Delegates an entry
        /// does not set stay null.
        /// </summary>
        readonly Dictionary<string, ButtonValueFactoryHelper> factories = new Dictionary<string, ButtonValueFactoryHelper>
        {
            { "ChooseAgreement", new ButtonValueFactoryHelper() {CreateFromString = stringValue => AgreementButtonValue.FromStringValue(stringValue),
                CreateFromEntities = list => AgreementButtonValue.FromDialogSelection(list.Cast<Agreement>())} },
            { "ChooseBudgetGroup", new ButtonValueFactoryHelper() {CreateFromString = stringValue => BudgetGroupButtonValue.FromStringValue(stringValue),
                CreateFromEntities = list => BudgetGroupButtonValue.FromDialogSelection(list.Cast<BudgetGroup>())} },
            { "ChooseFPFlag", new ButtonValueFactoryHelper() {CreateFromString = stringValue => FlagButtonValue.FromStringValue("ChooseFPFlag", "func-prog-flag-no", stringValue),
                CreateFromEntities = list => FlagButtonValue.FromDialogSelection("ChooseFPFlag", "func-prog-flag-no",list.Cast<Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown.MultiCheckboxSelectionViewModel>())} },
            { "ChooseArticleItems", new ButtonValueFactoryHelper() {CreateFromString = stringValue => ArticleButtonValue.FromStringValue("ChooseArticleItems",stringValue),
                CreateFromEntities = list => ArticleButtonValue.FromDialogSelection("ChooseArticleItems", list.Cast<Article>())} },
            { "ChooseArticleClassification", new ButtonValueFactoryHelper() { CreateFromString = stringValue => ClassificationEntryButtonValue.FromStringValues("ChooseArticleClassification","article-classification-type-selection", "article-classification-selection", stringValue, string.Empty),
                CreateFromStrings = (stringValue1, stringValue2) => ClassificationEntryButtonValue.FromStringValues("ChooseArticleClassification","article-classification-type-selection", "article-classification-selection", stringValue1, stringValue2),
                CreateFromEntities = list => ClassificationEntryButtonValue.FromDialogSelection(
                    "ChooseArticleClassification", "article-classification-type-selection", "article-classification-selection", list.Cast<ClassificationEntry>()) } },
            { "ChooseArticleSpesefication", new ButtonValueFactoryHelper() {CreateFromString = stringValue => ArticleDataButtonValue.FromStringValue(string.Empty),
                CreateFromStrings = (stringValue1, stringValue2) => ArticleDataButtonValue.FromStringValues(stringValue1, stringValue2) } },
            { "ChooseArticleFlag", new ButtonValueFactoryHelper() {CreateFromString = stringValue => FlagButtonValue.FromStringValue("ChooseArticleFlag", "art-spec-flag-no",stringValue),
                CreateFromEntities = list => FlagButtonValue.FromDialogSelection("ChooseArticleFlag", "art-spec-flag-no", list.Cast<Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown.MultiCheckboxSelectionViewModel>())} },
            { "ChooseArticleLevel", new ButtonValueFactoryHelper() {CreateFromString = stringValue => ArticleLevelButtonValue.FromStringValue(stringValue),
                CreateFromEntities = list => ArticleLevelButtonValue.FromDialogSelection(list.Cast< ArticleLevel>())} },
            { "ChooseEquipmentStandardRooms", new ButtonValueFactoryHelper() {CreateFromString = stringValue => RoomTemplateButtonValue.FromStringValue("ChooseEquipmentStandardRooms", stringValue),
                CreateFromEntities = list => RoomTemplateButtonValue.FromDialogSelection("ChooseEquipmentStandardRooms", list.Cast<RoomTemplate>())} },
            { "ChooseEquipmentList", new ButtonValueFactoryHelper() {CreateFromString = stringValue => EquipmentListTypeButtonValue.FromStringValue(stringValue),
                CreateFromEntities = list => EquipmentListTypeButtonValue.FromDialogSelection(list.Cast<EquipmentListType>())} },


            { "ChooseArticleWithSubArticleItems", new ButtonValueFactoryHelper() {
                CreateFromString = stringValue => ArticleButtonValue.FromStringValue("ChooseArticleWithSubArticleItems", stringValue),
                CreateFromEntities = list => ArticleButtonValue.FromDialogSelection("ChooseArticleWithSubArticleItems", list.Cast<Article>())} },
            { "ChooseOccurrenceClassification", new ButtonValueFactoryHelper() { CreateFromString = stringValue => ClassificationEntryButtonValue.FromStringValues("ChooseOccurrenceClassification", "occurrence-classification-type-selection", "occurrence-classification-selection", stringValue, string.Empty),
                CreateFromStrings = (stringValue1, stringValue2) => ClassificationEntryButtonValue.FromStringValues("ChooseOccurrenceClassification","occurrence-classification-type-selection", "occurrence-classification-selection", stringValue1, stringValue2),
                CreateFromEntities = list => ClassificationEntryButtonValue.FromDialogSelection(
                    "ChooseOccurrenceClassification", "occurrence-classification-type-selection", "occurrence-classification-selection", list.Cast<ClassificationEntry>()) } },
            { "ChooseOwner", new ButtonValueFactoryHelper() { CreateFromString = stringValue => OccurrenceOwnerButtonValue.FromStringValue(stringValue), CreateFromEntities = list => OccurrenceOwnerButtonValue.FromDialogSelection(list.Cast<OccurrenceOwner>()) } },
            { "ChooseOrder", new ButtonValueFactoryHelper() { CreateFromString = stringValue => OrderButtonValue.FromStringValue(stringValue), CreateFromEntities = list => OrderButtonValue.FromDialogSelection(list.Cast<Order>()) } },
            { "ChoosePriority", new ButtonValueFactoryHelper() { CreateFromString = stringValue => OccurrencePriorityButtonValue.FromStringValue(stringValue),
                CreateFromEntities = list => OccurrencePriorityButtonValue.FromDialogSelection(list.Cast<OccurrencePriority>()) } },
            { "ChooseResponsibility", new ButtonValueFactoryHelper() {CreateFromString = stringValue => ResponsibilityButtonValue.FromStringValue(stringValue),
                CreateFromEntities = list => ResponsibilityButtonValue.FromDialogSelection(list.Cast<Responsibility>())} },
            { "ChooseRoomItemFuncNos", new ButtonValueFactoryHelper() { CreateFromString = stringValue => RoomButtonValue.FromStringValue("ChooseRoomItemFuncNos", stringValue),
                CreateFromEntities = list => RoomButtonValue.FromDialogSelection("ChooseRoomItemFuncNos", list.Cast<Room>()) } },
            { "ChooseRoomClassification", new ButtonValueFactoryHelper() { CreateFromString = stringValue => ClassificationEntryButtonValue.FromStringValues("ChooseRoomClassification","room-classification-type-selection", "room-classification-selection", stringValue, string.Empty),
                CreateFromStrings = (stringValue1, stringValue2) => ClassificationEntryButtonValue.FromStringValues("ChooseRoomClassification","room-classification-type-selection", "room-classification-selection", stringValue1, stringValue2),
                CreateFromEntities = list => ClassificationEntryButtonValue.FromDialogSelection(
                    "ChooseRoomClassification", "room-classification-type-selection", "room-classification-selection", list.Cast<ClassificationEntry>()) } },
            { "ChooseRFPSpesefication", new ButtonValueFactoryHelper() {CreateFromString = stringValue => RoomDataButtonValue.FromStringValue(string.Empty),
                CreateFromStrings = (stringValue1, stringValue2) => RoomDataButtonValue.FromStringValues(stringValue1, stringValue2) } },
            { "ChooseRFPFlag", new ButtonValueFactoryHelper() {CreateFromString = stringValue => FlagButtonValue.FromStringValue("ChooseRFPFlag", "rds-flag-no", stringValue),
                CreateFromEntities = list => FlagButtonValue.FromDialogSelection("ChooseRFPFlag", "rds-flag-no", list.Cast<Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown.MultiCheckboxSelectionViewModel>())} },
            { "ChooseRFPStandardRooms", new ButtonValueFactoryHelper() {CreateFromString = stringValue => RoomTemplateButtonValue.FromStringValue("ChooseRFPStandardRooms", stringValue),
                CreateFromEntities = list => RoomTemplateButtonValue.FromDialogSelection("ChooseRFPStandardRooms", list.Cast<RoomTemplate>())} },
            { "ChooseRfpView", new ButtonValueFactoryHelper() {CreateFromString = stringValue => RoomDataViewFilterButtonValue.FromStringValue(stringValue), CreateFromEntities = list => RoomDataViewFilterButtonValue.FromDialogSelection(
                list.Cast<IViewFilter>().FirstOrDefault()) } },
            { "ChooseRoomLevel", new ButtonValueFactoryHelper() {CreateFromString = stringValue => RoomLevelButtonValue.FromStringValue(stringValue),
                CreateFromEntities = list => RoomLevelButtonValue.FromDialogSelection(list.Cast< RoomLevel>())} },
            { "ChooseRoomFunctionStructureDepth", new ButtonValueFactoryHelper() {CreateFromString = stringValue => RoomFunctionStructureLevelButtonValue.FromStringValue(stringValue),
                CreateFromEntities = list => RoomFunctionStructureLevelButtonValue.FromDialogSelection(list.Cast<RoomFunctionStructureName>().FirstOrDefault())} },
            { "ChooseZones", new ButtonValueFactoryHelper() { CreateFromString = stringValue => RoomGroupButtonValue.FromStringValues(stringValue, string.Empty),
                CreateFromStrings = (stringValue1, stringValue2) => RoomGroupButtonValue.FromStringValues(stringValue1, stringValue2),
                CreateFromEntities = list => RoomGroupButtonValue.FromDialogSelection(
                    list.Cast<RoomGroup>()) } },
            { "ChooseZoneType", new ButtonValueFactoryHelper() {CreateFromString = stringValue => RoomGroupTypeButtonValue.FromStringValue(stringValue),
                CreateFromEntities = list => RoomGroupTypeButtonValue.FromDialogSelection(list.Cast<RoomGroupType>())} },
            { "SelectRoomListColumns", new ButtonValueFactoryHelper() {CreateFromString = stringValue => RoomListColumnsButtonValue.FromStringValue(stringValue),
                CreateFromEntitiesAndString = (list, stringValue) => RoomListColumnsButtonValue.FromDialogSelection(list.Cast<IReportField>(), stringValue)} },
            { "ChooseStandardRooms", new ButtonValueFactoryHelper() {CreateFromString = stringValue => RoomTemplateButtonValue.FromStringValue("ChooseStandardRooms", stringValue),
                CreateFromEntities = list => RoomTemplateButtonValue.FromDialogSelection("ChooseStandardRooms", list.Cast<RoomTemplate>())} },
            { "ChooseStandardRoomsWithRFPTemplate", new ButtonValueFactoryHelper() {CreateFromString = stringValue => RoomTemplateButtonValue.FromStringValue("ChooseStandardRoomsWithRFPTemplate", stringValue),
                CreateFromEntities = list => RoomTemplateButtonValue.FromDialogSelection("ChooseStandardRoomsWithRFPTemplate", list.Cast<RoomTemplate>())} },
            { "ChooseRoomItemWithEquipmentFuncNos", new ButtonValueFactoryHelper() { CreateFromString = stringValue => RoomButtonValue.FromStringValue("ChooseRoomItemWithEquipmentFuncNos", stringValue),
                CreateFromEntities = list => RoomButtonValue.FromDialogSelection("ChooseRoomItemWithEquipmentFuncNos", list.Cast<Room>()) } },
            { "ChooseRoomItemWithRFPFuncNos", new ButtonValueFactoryHelper() { CreateFromString = stringValue => RoomButtonValue.FromStringValue("ChooseRoomItemWithRFPFuncNos", stringValue),
                CreateFromEntities = list => RoomButtonValue.FromDialogSelection("ChooseRoomItemWithRFPFuncNos", list.Cast<Room>()) } },
            { "ChooseTender", new ButtonValueFactoryHelper() {CreateFromString = stringValue => TenderButtonValue.FromStringValue(stringValue),
                CreateFromEntities = list => TenderButtonValue.FromDialogSelection(list.Cast<Tender>())} },
            { "ChooseTenderGroup", new ButtonValueFactoryHelper() {CreateFromString = stringValue => TenderGroupButtonValue.FromStringValue(stringValue),
                CreateFromEntities = list => TenderGroupButtonValue.FromDialogSelection(list.Cast<TenderGroup>())} }
        };

        /// <summary>
        /// Restores a value from dialog-selected domain entities. The entities are widened to
        /// object so that one delegate type serves all entries, and the entry then casts them back
        /// with Cast&lt;T&gt;. Cast is deferred, so an element of the wrong type raises
        /// InvalidCastException only when the target FromDialogSelection enumerates it.
        /// ChooseArticleSpesefication, ChooseRFPSpesefication and SelectRoomListColumns set no
        /// CreateFromEntities, so invoking it for those ids throws NullReferenceException.
        /// </summary>
        public IButtonValue GetButtonValue<TEntity>(string commandId, IEnumerable<TEntity> entities) where TEntity : Infrastructure.ORM.DbParametricItem
        {
            // A null commandId makes ContainsKey throw ArgumentNullException. An id missing from
            // the table yields null rather than an exception, so callers must check the result;
            // every overload below follows this same pattern.
            if (!factories.ContainsKey(commandId))
            {
                return null;
            }
            return factories[commandId].CreateFromEntities(entities.Cast<object>());
        }

        /// <summary>
        /// Rebuilds a value from one stored expression string. Every entry sets CreateFromString,
        /// so any known id works here. For the three classification ids and ChooseZones, the
        /// delegate forwards the string with string.Empty as the second value, which equals calling
        /// the two-string overload with an empty second argument.
        /// </summary>
        public IButtonValue GetButtonValue(string commandId, string expressionValue)
        {
            if (!factories.ContainsKey(commandId))
            {
                return null;
            }
            return factories[commandId].CreateFromString(expressionValue);
        }

        /// <summary>
        /// Rebuilds a value from two stored strings. Only six ids set CreateFromStrings: the three
        /// classification ids, the two Spesefication ids and ChooseZones. For any other known id
        /// the delegate is null, so the call throws NullReferenceException instead of returning
        /// null.
        /// </summary>
        public IButtonValue GetButtonValue(string commandId, string expressionValue, string expressionValue2)
        {
            if (!factories.ContainsKey(commandId))
            {
                return null;
            }
            return factories[commandId].CreateFromStrings(expressionValue, expressionValue2);
        }

        /// <summary>
        /// Serves the flag ids ChooseFPFlag, ChooseArticleFlag and ChooseRFPFlag, whose delegates
        /// cast the checkbox view models back. Each passes its own id and its own fixed string,
        /// such as rds-flag-no, to FlagButtonValue. An id whose delegate casts to a domain entity
        /// type would hit InvalidCastException when those view models are enumerated.
        /// </summary>
        public IButtonValue GetButtonValue(string commandId, IEnumerable<Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown.MultiCheckboxSelectionViewModel> flags)
        {
            if (!factories.ContainsKey(commandId))
            {
                return null;
            }
            // Cast<object> lets the view models travel through the shared object-typed delegate.
            return factories[commandId].CreateFromEntities(flags.Cast<object>());
        }

        /// <summary>
        /// For ChooseRfpView, the delegate casts to IViewFilter and keeps only the first filter via
        /// FirstOrDefault. Extra filters are ignored, and an empty sequence passes null to
        /// RoomDataViewFilterButtonValue.FromDialogSelection.
        /// </summary>
        public IButtonValue GetButtonValue(string commandId, IEnumerable<IViewFilter> entities)
        {
            if (!factories.ContainsKey(commandId))
            {
                return null;
            }
            return factories[commandId].CreateFromEntities(entities.Cast<object>());
        }

        /// <summary>
        /// Only SelectRoomListColumns sets CreateFromEntitiesAndString. It hands the report fields,
        /// together with the given string, to RoomListColumnsButtonValue.FromDialogSelection. For
        /// every other known id the delegate is null, so the call throws NullReferenceException.
        /// </summary>
        public IButtonValue GetButtonValue(string commandId, IEnumerable<IReportField> entities, string entitiesAsString)
        {
            if (!factories.ContainsKey(commandId))
            {
                return null;
            }
            return factories[commandId].CreateFromEntitiesAndString(entities.Cast<object>(), entitiesAsString);
        }

        /// <summary>
        /// Bundles the per-id constructors. Because it is a struct, the dictionary indexer returns
        /// a copy; its properties are only read after the initializer runs, and any property an
        /// entry leaves unset keeps its default of null.
        /// </summary>
        private struct ButtonValueFactoryHelper
        {
            /// <summary>
            /// Restores from one saved expression string; every entry sets it.
            /// </summary>
            public System.Func<string, IButtonValue> CreateFromString { get; set; }
            /// <summary>
            /// Restores from two saved strings. For the classification ids and ChooseZones this
            /// reaches the same FromStringValues call that CreateFromString reaches with an empty
            /// second value.
            /// </summary>
            public System.Func<string, string, IButtonValue> CreateFromStrings { get; set; }
            /// <summary>
            /// Receives the selected items as object; each entry casts them back to its own entity
            /// or view model type.
            /// </summary>
            public System.Func<IEnumerable<object>, IButtonValue> CreateFromEntities { get; set; }
            /// <summary>
            /// Receives the selected items plus a string; only SelectRoomListColumns sets it.
            /// </summary>
            public System.Func<IEnumerable<object>, string, IButtonValue> CreateFromEntitiesAndString { get; set; }
        }
    }
}
