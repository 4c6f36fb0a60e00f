/*
 * Abstract base for commands that pick classification entries grouped by classification type. It
 * gives subclasses the shared pieces: a dropdown filter that limits entries to the selected type,
 * sorting by Code, Code and Name columns, an extra attribute for the type id, and a helper that
 * picks the starting dropdown type from the current selection. Reading the current button value is
 * sealed here. Entries already on the button are returned as they are; otherwise type ids and
 * entry ids are parsed from strings and loaded together with their types. That result is then
 * stored on the button under the subclass's reportCommand key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Desktop.Common.DynGui.GuiElements;
using Desktop.Reports.ButtonValues;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using IItemCache = Domain.Services.IItemCache;

namespace Desktop.Reports.Commands
{
    public abstract class ChooseClassificationCommand : DialogCommandBase<ClassificationEntry>
    {
        /// <summary>
        /// The key passed to ButtonValueFactory, so each subclass stores its result under its own
        /// command name.
        /// </summary>
        private readonly string reportCommand;
        private readonly ClassificationEntryMapper classificationMapper;

        protected ChooseClassificationCommand(string reportCommand,
            IDbItemBuilderFactory builderFactory,
            IItemCache itemCache,
            ClassificationEntryMapper classificationMapper,
            ButtonValueFactory buttonValueFactory)
        {
            this.reportCommand = reportCommand;
            this.classificationMapper = classificationMapper;

            BuilderFactory = builderFactory;
            ItemCache = itemCache;
            ButtonValueFactory = buttonValueFactory;
        }

        protected IDbItemBuilderFactory BuilderFactory { get; }
        protected IItemCache ItemCache { get; }
        protected ButtonValueFactory ButtonValueFactory { get; }

        /// <summary>
        /// Expects the dropdown selection to be a ClassificationType. Any other object throws
        /// InvalidCastException, and null throws NullReferenceException when Id is read.
        /// </summary>
        protected Func<object, DbFilter> ContextFilterFunc => dropdownSelection => DbFilter.For<ClassificationEntry>(
                f => f.Where( classification => classification.ClassificationType.Id)
                    .IsEqualTo(((ClassificationType)dropdownSelection).Id));

        protected Expression<Func<ClassificationEntry, object>> SortExpression => classification => classification.Code;

        /// <summary>
        /// Builds a new list on each call, holding the single attribute definition for
        /// ClassificationType.Id.
        /// </summary>
        protected IEnumerable<DbAttributeDefinition> GetAdditionalDbAttributeDefinitionsToLoad()
        {
            var dbAttributeDefinitions = new List<DbAttributeDefinition>();

            dbAttributeDefinitions.Add(
                classificationMapper.GetProperty(ce => ce.ClassificationType.Id));

            return dbAttributeDefinitions;
        }

        /// <summary>
        /// Only the first entry's type counts; entries of other types are ignored. With an empty
        /// list the result is null, so no type is preselected.
        /// </summary>
        protected ClassificationType DetermineCurrentDropdownValue(IList<ClassificationEntry> buttonValues)
        {
            ClassificationType currentDropdownValue = null;

            if (buttonValues.Any())
            {
                currentDropdownValue = buttonValues.First().ClassificationType;
            }

            return currentDropdownValue;
        }

        protected void ColumnBuilderAction(IColumnBuilder<ClassificationEntry> columnBuilder)
        {
            columnBuilder.SetDefaultColumn(classification => classification.Code);
            columnBuilder.SetDefaultColumn(classification => classification.Name);
        }

        /// <summary>
        /// Sealed, so subclasses share this loading logic and cannot change it.
        /// </summary>
        protected sealed override IEnumerable<ClassificationEntry> GetCurrentButtonValue(GuiElementButton button)
        {
            var classificationEntryButtonValue = button.Value as ClassificationEntryButtonValue;

            if (classificationEntryButtonValue?.ClassificationEntries != null)
            {
                return classificationEntryButtonValue.ClassificationEntries;
            }

            if (classificationEntryButtonValue == null ||
                classificationEntryButtonValue.ClassificationEntriesAsString.IsNullOrEmpty())
            {
                return Enumerable.Empty<ClassificationEntry>();
            }

            // Both the type string and the entries string must produce a value. If either is
            // empty, the result is empty even when the other is set.
            var typeDbFilterValue = CommandUtils.CreateDbFilterValue(classificationEntryButtonValue.ClassificationTypeAsString);

            if (typeDbFilterValue.IsNullOrEmpty())
            {
                return Enumerable.Empty<ClassificationEntry>();
            }

            var entriesDbFilterValue = CommandUtils.CreateDbFilterValue(classificationEntryButtonValue.ClassificationEntriesAsString);

            if(entriesDbFilterValue.IsNullOrEmpty())
            {
                return Enumerable.Empty<ClassificationEntry>();
            }

            // An entry is loaded only when both its type id and its own id are in the parsed
            // values. Including the type gives each entry a ClassificationType, which
            // DetermineCurrentDropdownValue reads.
            var classificationEntries = BuilderFactory.Get<ClassificationEntry>()
                   .Filter<ClassificationEntry>(
                    f => f.Where(
                        entry => entry.ClassificationType.Id).In(typeDbFilterValue)
                    .And(entry => entry.Id).In(entriesDbFilterValue))
                   .Including(x => x.ClassificationType)
                   .Get()
                   .ToList();

            // Stores the loaded entries on the button under the subclass's reportCommand key.
            IButtonValue buttonValue = ButtonValueFactory.GetButtonValue(reportCommand, classificationEntries);
            button.SetCommandResult(buttonValue);

            return classificationEntries;
        }
    }
}
