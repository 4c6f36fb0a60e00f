/*
 * Collects the column setup for a grid and hands it to each column manager it creates: runtime
 * extra columns, default columns with positions and widths, header overrides and an availability
 * filter. CreateColumnManager gets a manager from the injected factory, runs Configure on it and
 * marks the builder as used. Configure passes on what has been registered so far and then calls
 * Populate, so registration belongs before CreateColumnManager. Default columns are kept in
 * RegisteredDefaultColumns, keyed by default position, either as full column definitions or as
 * attribute definitions with generated column info. Custom attributes reported by the manager's
 * data provider become extra columns placed at the positions of their matching default
 * registrations.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Infrastructure;
using Frontend.WPF.Dialogs;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Frontend.Controls.WPF.GridListView.Builders
{
    public class ColumnBuilder : IColumnBuilder
    {
        /// <summary>
        /// Compared ordinally, so keys are case-sensitive; the dictionary is passed as is to every
        /// manager in Configure.
        /// </summary>
        protected Dictionary<string, string> ColumnHeaderOverrides { get; } = new Dictionary<string, string>(StringComparer.Ordinal);
        /// <summary>
        /// AddExtraColumn skips string ids that are already present, while AddIconFor appends
        /// directly.
        /// </summary>
        protected List<IGridListViewColumnDefinition> ExtraColumns { get; } = new List<IGridListViewColumnDefinition>();

        /// <summary>
        /// Keyed by default position, so a second registration at a position already taken makes
        /// Dictionary.Add throw.
        /// </summary>
        protected DefaultColumnRegistrationDictionary RegisteredDefaultColumns { get; } = new DefaultColumnRegistrationDictionary();
        private readonly Frontend.Infrastructure.IInjectionFactory<IColumnManager> createColumnManager;

        public ColumnBuilder(Frontend.Infrastructure.IInjectionFactory<IColumnManager> createColumnManager)
        {
            this.createColumnManager = createColumnManager;
            converter = new IncludeOptionConverter();
        }

        /// <summary>
        /// Set once a manager has been created; ThrowIfHasCreatedManagerAlready checks it in debug
        /// builds.
        /// </summary>
        protected bool HasCreatedManager { get; set; }

        /// <summary>
        /// Stays null until RegisterIsAttributeAvailableFunc is called, and is passed to the
        /// manager as is.
        /// </summary>
        protected Func<IAttributeDescriptor, bool> IsAvailable { get; private set; }
        private readonly IncludeOptionConverter converter;

        public IColumnManager CreateColumnManager(string key)
        {
            var m = createColumnManager.Create();
            Configure(m, key);
            // The flag is set only after Configure returns, so a Configure that throws leaves the
            // builder unmarked.
            HasCreatedManager = true;
            return m;
        }

        public void RegisterIsAttributeAvailableFunc(Func<IAttributeDescriptor, bool> isAvailable)
        {
            IsAvailable = isAvailable;
        }

        /// <summary>
        /// Positions are normalised first, starting at the first free current position among the
        /// existing registrations. The registrations are then added in default-position order.
        /// </summary>
        public void SetDefaultColumns(IEnumerable<IGridListViewColumnDefinition> columnDefinitions)
        {
            ConfigureDefaultPositions(columnDefinitions, GetNextFreeCurrentPosition());

            var definitionsInCorrectOrder = columnDefinitions.OrderBy(c => c.DefaultPosition);

            foreach (var columnDefinition in definitionsInCorrectOrder)
            {
                RegisteredDefaultColumns.Add(columnDefinition.DefaultPosition, new DefaultColumnRegistration(columnDefinition));
            }
        }

        /// <summary>
        /// Gives the columns the contiguous positions startingFrom through startingFrom + count -
        /// 1. A column keeps its DefaultPosition when that value is above startingFrom, inside the
        /// range and the first one seen with that value; the other columns fill the gaps in input
        /// order. Example with start 1 and columns at 2, 2 and 9: the first column keeps 2, the
        /// second gets 1 and the third gets 3. The definitions are changed in place.
        /// </summary>
        private static void ConfigureDefaultPositions(IEnumerable<IGridListViewColumnDefinition> columnDefinitions, int startingFrom)
        {
            var lowestLegalPosition = startingFrom;
            var highestLegalPosition = startingFrom + columnDefinitions.Count() - 1;

            var relevantColumns = columnDefinitions.Where(col => col.DefaultPosition > lowestLegalPosition && col.DefaultPosition <= highestLegalPosition);
            var relevantColumnsWithUniqueNonDefaultPositions = relevantColumns.GroupBy(c => c.DefaultPosition).Select(g => g.FirstOrDefault()).ToList();
            // Except keeps input order, and the leftovers are used up from the front.
            var relevantColumnsWithDuplicateOrIllegalNonDefaultPositions = columnDefinitions.Except(relevantColumnsWithUniqueNonDefaultPositions).ToList();

            var newlyConfiguredList = new List<IGridListViewColumnDefinition>();
            var currPosition = lowestLegalPosition;
            // Each position in the range is filled once, either by the column that already claimed
            // it or by the next leftover, whose DefaultPosition is overwritten.
            while (currPosition <= highestLegalPosition)
            {
                var positionToTest = currPosition;
                var columnAtPosition = relevantColumnsWithUniqueNonDefaultPositions.FirstOrDefault(col => col.DefaultPosition == positionToTest);
                if (columnAtPosition != null)
                {
                    newlyConfiguredList.Add(columnAtPosition);
                }
                else
                {
                    var colToReposition = relevantColumnsWithDuplicateOrIllegalNonDefaultPositions.First();
                    relevantColumnsWithDuplicateOrIllegalNonDefaultPositions.Remove(colToReposition);
                    colToReposition.DefaultPosition = positionToTest;
                    newlyConfiguredList.Add(colToReposition);
                }

                currPosition = currPosition + 1;
            }
        }

        /// <summary>
        /// The single-column form goes through SetDefaultColumns, so it gets the same position
        /// normalisation.
        /// </summary>
        public void SetDefaultColumn(IGridListViewColumnDefinition columnDefinition)
        {
            SetDefaultColumns(new[] { columnDefinition });
        }

        /// <summary>
        /// The attribute overloads go through SetDefaultColumnInfo, which appends at the next free
        /// default position.
        /// </summary>
        public void SetDefaultColumn(AttributeDefinition attributeDefinition, int? width, DataTemplate customTemplate)
        {
            SetDefaultColumnInfo(attributeDefinition, width, customTemplate);
        }

        public void SetDefaultColumn(AttributeDefinition attribute)
        {
            SetDefaultColumnInfo(attribute);
        }

        /// <summary>
        /// Gives the same extra columns as GetCustomColumns.
        /// </summary>
        public IEnumerable<IGridListViewColumnDefinition> GetRuntimeColumns()
        {
            return ExtraColumns.AsList();
        }

        public void SetDefaultColumn(AttributeDefinition attribute, int? width)
        {
            SetDefaultColumnInfo(attribute, width);
        }

        public void AddExtraColumn(IGridListViewColumnDefinition columnDefinition)
        {
            // String ids are compared with TechnicalEquals. A duplicate is ignored, so the first
            // definition registered wins.
            if (ExtraColumns.Any(col => col.StringId.TechnicalEquals(columnDefinition.StringId)))
            {
                return;
            }

            ExtraColumns.Add(columnDefinition);
        }

        public void AddExtraColumns(IEnumerable<IGridListViewColumnDefinition> columnDefinitions)
        {
            foreach (var customColumn in columnDefinitions)
            {
                AddExtraColumn(customColumn);
            }
        }

        public IEnumerable<IGridListViewColumnDefinition> GetCustomColumns()
        {
            return ExtraColumns.AsList();
        }

        /// <summary>
        /// Extra columns, default column definitions and custom-attribute columns are registered
        /// first, then the filter, default infos, header overrides and key. Populate runs last,
        /// once everything is in place.
        /// </summary>
        protected void Configure(IColumnManager columnManager, string key)
        {
            columnManager.RegisterExtraColumns(ExtraColumns);
            columnManager.RegisterExtraColumns(RegisteredDefaultColumns.GetDefaultsRegisteredAsColumnDefinitions());
            columnManager.RegisterExtraColumns(GetExtraColumnsFromCustomAttributes(columnManager));

            columnManager.RegisterIsAvailableFunc(IsAvailable);
            // Default infos come from two sources: infos generated from registered column
            // definitions, and infos stored with attribute registrations. Union merges them and
            // drops items that are equal.
            var defaultColumnInfo = CreateColumnInfoFromColumns(RegisteredDefaultColumns.GetDefaultsRegisteredAsColumnDefinitions()).Union(RegisteredDefaultColumns.GetDefaultsRegisteredAsColumnInfo());
            columnManager.RegisterColumnHeaderOverrides(ColumnHeaderOverrides);
            columnManager.RegisterDefaultColumn(defaultColumnInfo);
            columnManager.RegisterPersisterKey(key);
            columnManager.Populate();

        }

        /// <summary>
        /// Wraps the source attribute in a converter definition named "icon", so func turns each
        /// value into an image string, and puts the column in the icons group. With setAsDefault,
        /// the converter is also registered as a default at the next free position and the column
        /// is on by default.
        /// </summary>
        protected void AddIconFor<TValueType>(AttributeDefinition sourceDef, Func<TValueType, string> func, bool setAsDefault)
        {
            var columnFunc = new AttributeConverterDefinition<TValueType, string>(sourceDef, func, "icon");
            var columnDef = AttributeGridListViewColumnDefinition.CreateFromDefinitionWithoutContext(columnFunc, Language.GetLang("LANG_SETUP_ICONS"), "", "", "");
            columnDef.DataFormat = ListViewColumnDataFormat.ImageAsString;

            if (setAsDefault)
            {
                var info = SetDefaultColumnInfo(columnFunc);

                columnDef.DefaultPosition = info.Position;
                columnDef.IncludeOption = ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON;
            }

            ExtraColumns.Add(columnDef);
        }

        /// <summary>
        /// Works like the string variant but for ImageSource values, using width 32 for both the
        /// column and its default registration.
        /// </summary>
        protected void AddIconFor<TValueType>(AttributeDefinition sourceDef, Func<TValueType, ImageSource> func, bool setAsDefault)
        {
            var columnFunc = new AttributeConverterDefinition<TValueType, ImageSource>(sourceDef, func, "icon");
            var columnDef = AttributeGridListViewColumnDefinition.CreateFromDefinitionWithoutContext(columnFunc, Language.GetLang("LANG_SETUP_ICONS"), "", "", "");
            columnDef.DataFormat = ListViewColumnDataFormat.ImageSource;
            columnDef.DefaultWidth = 32;

            if (setAsDefault)
            {
                var info = SetDefaultColumnInfo(columnFunc, 32);

                columnDef.DefaultPosition = info.Position;
                columnDef.IncludeOption = ListViewColumnIncludeOption.OPTIONAL_DEFAULT_ON;
            }

            ExtraColumns.Add(columnDef);
        }

        /// <summary>
        /// Turns column definitions into default infos, skipping null entries. A DefaultPosition of
        /// -1 is replaced by the next free current position, computed from the registrations.
        /// </summary>
        protected IEnumerable<IDefaultGridListViewColumnInfo> CreateColumnInfoFromColumns(IEnumerable<IGridListViewColumnDefinition> definitions)
        {
            var infos = new List<IDefaultGridListViewColumnInfo>();
            foreach (var def in definitions)
            {
                if (def == null)
                {
                    // A null definition is skipped; the valid definitions still get their info.
                    continue;
                }

                var position = (def.DefaultPosition == -1) ? GetNextFreeCurrentPosition() : def.DefaultPosition;
                var info = new DefaultGridListViewColumnInfo(
                    stringId: def.StringId,
                    position: position,
                    width: (def.DefaultWidth != ColumnDefaultValues.DefaultWidth) ? def.DefaultWidth : ColumnDefaultValues.DefaultWidth,
                    customTemplate: def.CustomTemplate,
                    state: converter.Convert(def.IncludeOption));
                infos.Add(info);
            }

            return infos;
        }

        /// <summary>
        /// Returns null for a null definition and registers nothing. Otherwise the info uses the
        /// given width or the default width and the default inclusion state, and is registered
        /// under its position.
        /// </summary>
        protected DefaultGridListViewColumnInfo SetDefaultColumnInfo(AttributeDefinition def, int? width = null, DataTemplate customDataTemplate = null)
        {
            if (def == null)
            {
                return null;
            }

            // NB: should not support attribute with same string id more than once (no duplicates)
            var position = GetNextFreeDefaultPosition();
            var info = new DefaultGridListViewColumnInfo(def.StringId, position, width ?? ColumnDefaultValues.DefaultWidth, customDataTemplate, ColumnDefaultValues.InclusionState);
            RegisteredDefaultColumns.Add(info.Position, new DefaultColumnRegistration(def, info));
            return info;
        }

        /// <summary>
        /// Gaps are not reused: keys 1, 2 and 5 give 6, and an empty dictionary gives 1.
        /// </summary>
        protected int GetNextFreeDefaultPosition()
        {
            // The next free position is one above the highest position already registered.
            return RegisteredDefaultColumns.Keys.DefaultIfEmpty(0).Max() + 1;
        }

        /// <summary>
        /// Looks at current positions rather than default ones, ignores -1, and leaves the choice
        /// to FindFirstUnusedValueHigherThan with 1 as the bound.
        /// </summary>
        protected int GetNextFreeCurrentPosition()
        {
            var allWithPosition = RegisteredDefaultColumns.Values.Where(col => col.CurrentPosition != -1).Select(col => col.CurrentPosition).AsList().AsList();
            // In debug builds, repeated current positions throw here.
            if (GaltenixInfo.DebugBuild())
            {
                allWithPosition.ThrowIfNotDistinct(nameof(allWithPosition));
            }

            return allWithPosition.FindFirstUnusedValueHigherThan(1);
        }

        /// <summary>
        /// Both the default and the current position are taken from the related info.
        /// </summary>
        private static AttributeGridListViewColumnDefinition CreateCustomAttributeGridListViewColumnDefinitionFor(AttributeDefinition definition, IDefaultGridListViewColumnInfo relatedColumnInfo)
        {
            var def = AttributeGridListViewColumnDefinition.CreateFromDefinitionWithoutContext(definition);
            def.DefaultPosition = relatedColumnInfo.Position;
            def.CurrentPosition = relatedColumnInfo.Position;
            return def;
        }

        /// <summary>
        /// Asks the manager's data provider for custom attribute definitions, passing the
        /// attributes registered as defaults. It makes one column per result, placed at the
        /// position of the registration whose string id matches.
        /// </summary>
        private IEnumerable<AttributeGridListViewColumnDefinition> GetExtraColumnsFromCustomAttributes(IColumnManager columnManager)
        {
            var customAttributeDefinitions = columnManager.GetAttributeDataProvider().GetCustomAttributeDefinitions(RegisteredDefaultColumns.GetDefaultsRegisteredAsAttributeDefinitions());
            var definitionToAddAsExtraColumns = new List<AttributeGridListViewColumnDefinition>();
            foreach (var customAttributeDefinition in customAttributeDefinitions)
            {
                var relatedColumnInfo = RegisteredDefaultColumns.GetColumnInfoForAttributeDefinition(customAttributeDefinition);

                definitionToAddAsExtraColumns.Add(CreateCustomAttributeGridListViewColumnDefinitionFor(customAttributeDefinition, relatedColumnInfo));
            }

            return definitionToAddAsExtraColumns.AsList();
        }

        /// <summary>
        /// Calls to this method are removed unless DEBUG is defined, so release builds allow a
        /// builder to be reused without an error.
        /// </summary>
        [Conditional("DEBUG")]
        protected void ThrowIfHasCreatedManagerAlready()
        {
            if (HasCreatedManager)
            {
                throw new NotSupportedException("This builder has created a manager already - need a new instance");
            }
        }
    }
}
