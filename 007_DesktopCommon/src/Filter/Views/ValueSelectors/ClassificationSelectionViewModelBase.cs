/*
 * Holds the shared state and helpers for picking classification entries of a single classification
 * type as a filter value. The type is resolved from a filter field id by
 * FindClassificationTypeFromStringId, and both SetSelectedValue and the dropdown filter depend on
 * it, so that call has to come first. The selection lives in SelectedEntries, whose setter also
 * announces the derived SelectedValue and SelectedTextValue and raises ValueChanged. Derived
 * classes supply Open and use the column, sort, filter and attribute helpers to build their
 * dialog.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Filter.ViewModels.ValueSelectors;
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Domain.Services.Filter.Serialization;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
	public abstract class ClassificationSelectionViewModelBase : ViewModelBase, IRelationValueSelectionViewModel
	{
		private readonly IItemCache itemCache;
		private readonly IDbItemBuilder<ClassificationEntry> builder;
		private readonly ClassificationEntryMapper classificationMapper;
		private IEnumerable<ClassificationEntry> selectedEntries;

		protected ClassificationSelectionViewModelBase(IItemCache itemCache, IDbItemBuilder<ClassificationEntry> builder, ClassificationEntryMapper classificationMapper)
		{
			this.itemCache = itemCache;
			this.builder = builder;
			this.classificationMapper = classificationMapper;
			OpenCommand = new DelegateCommand(Open);
			// ValueChanged is still null at this point, so the null-conditional in the setter
			// skips the event during construction.
			SelectedEntries = new List<ClassificationEntry>();
			ValueChanged = new WeakEvent();
		}

		public WeakEvent ValueChanged { get; set; }

		public ClassificationType ClassificationType { get; private set; }

		public IEnumerable<ClassificationEntry> SelectedEntries
		{
			get { return selectedEntries; }
			protected set
			{
				// The sequence is stored as given, not copied; SelectedValue and SelectedTextValue
				// enumerate it again on each read.
				selectedEntries = value;
				Notify();
				Notify(() => SelectedValue);
				Notify(() => SelectedTextValue);
				ValueChanged?.Fire();
			}
		}

		public string SelectedTextValue
		{
			get { return SelectedEntries.Empty() ? Language.GetLang("LANG_NO_SELECTION") : SelectedEntries.Select(x => x.Code).ToCommaSpaceSeparatedString(); }
		}

		public string SelectedValue
		{
			get { return string.Join(",", SelectedEntries.Select(x => x.Id)); }
		}

		public DelegateCommand OpenCommand { get; }

		protected System.Func<object, DbFilter> ContextFilterFunc
		{
			get
			{
				// The dropdown selection must be a ClassificationType; the filter keeps entries
				// whose type has the same Id.
				return dropdownSelection => DbFilter.For<ClassificationEntry>(f => f.Where(classification => classification.ClassificationType.Id).IsEqualTo(((ClassificationType)dropdownSelection).Id));
			}
		}

		protected System.Linq.Expressions.Expression<System.Func<ClassificationEntry, object>> SortExpression
		{
			get
			{
				return classification => classification.Code;
			}
		}

		public void FindClassificationTypeFromStringId(string stringId)
		{
			var classificationTypeId = FindClassificationTypeId(stringId);
			// If no cached type has the parsed id, ClassificationType becomes null.
			ClassificationType = itemCache.Items<ClassificationType>().FirstOrDefault(type => type.Id == classificationTypeId);
		}

		/// <summary>
		/// Only the lengths of the two constants are used, not their text: the part between the
		/// first two characters and the last fourteen is parsed. E.g. "ce12_id_or_parents" (18
		/// chars) gives startIndex 2 and length 4, so the substring is "12" and the result is 12. A
		/// non-numeric middle returns 0.
		/// </summary>
		private static int FindClassificationTypeId(string stringId)
		{
			const string ceSubstringStart = "ce";
			const string ceSubstringEnd = "_id_or_parents";
			var startIndex = ceSubstringStart.Length;
			var length = stringId.Length - ceSubstringEnd.Length;
			int number;
			if (int.TryParse(stringId.Substring(startIndex, length - startIndex), out number))
			{
				return number;
			}
			return 0;
		}

		/// <summary>
		/// Requires ClassificationType to be set first, because the query reads its Id. Only int, a
		/// sequence of ints or a string are handled; anything else, including null, changes
		/// nothing.
		/// </summary>
		public void SetSelectedValue(object value)
		{
			IEnumerable<int> entryIds;
			if (value is int)
			{
				var selectedLevelId = (int)value;
				entryIds = new[] { selectedLevelId };
			}
			else if (value is IEnumerable<int>)
			{
				entryIds = value as IEnumerable<int>;
			}
			else if (value is string)
			{
				entryIds = StringToIntConverter.ToEnumerableInt((string)value);
			}
			else
			{
				return;
			}
			// The type and the id list both restrict the query, so ids belonging to another
			// classification type are dropped from the selection.
			SelectedEntries = builder.Filter(fb => fb.Where(entry => entry.ClassificationType.Id).IsEqualTo(ClassificationType.Id).And(entry => entry.Id).In(entryIds)).Get().ToList();
		}

		protected void ColumnBuilderAction(IColumnBuilder<ClassificationEntry> columnBuilder)
		{
			columnBuilder.SetDefaultColumn(classification => classification.Code);
			columnBuilder.SetDefaultColumn(classification => classification.Name);
		}

		protected IEnumerable<DbAttributeDefinition> GetAdditionalDbAttributeDefinitionsToLoad()
		{
			// Adds the mapped ClassificationType.Id attribute to the attributes that the search
			// loads.
			var attributesToLoad = new List<DbAttributeDefinition> { classificationMapper.GetProperty(ce => ce.ClassificationType.Id) };
			return attributesToLoad;
		}

		protected abstract void Open();
	}
}
