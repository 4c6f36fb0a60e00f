/*
 * Edits a composite spreadsheet column that joins several source columns through a format template
 * with numbered placeholders such as {0}. Setting Column stores the column and refreshes the view;
 * Sources and FormatTemplate read and write straight through to it and raise Changed. The view's
 * ChangeSources event opens a multi-select attribute dialog and replaces Sources with one simple
 * column per chosen attribute. SourcesNumbered and FormatExample are read-only previews built from
 * the current sources and template. Column must be set before the other properties are read,
 * because they all dereference the stored column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Desktop.Common.Events;
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Integration.Office.ExcelExport;
using Integration.Office.ExcelExport.ExcelColumns;

namespace Desktop.Common.ExcelExport.ViewModels
{
	public class CompositeColumnDetailViewModel<TItem> : Frontend.WPF.ViewModel.ViewModelBase<Desktop.Common.ExcelExport.Views.CompositeColumnDetailView>, IDataSourceSelectDetailViewModel where TItem : DbParametricItem, new()
	{
		/// <summary>
		/// Set through the Column setter's `as` cast, so it is null when a column of any other type
		/// is assigned.
		/// </summary>
		private CompositeExcelColumn column;

		public event Action Changed;

		public string FormatTemplate
		{
			get
			{
				return column.FormatTemplate;
			}
			set
			{
				column.FormatTemplate = value;
				if (Changed != null)
				{
					Changed();

					Refresh();
				}
			}
		}

		public IList<IExcelColumn> Sources
		{
			get
			{
				return column.Sources;
			}
			set
			{
				column.Sources = value;

				if (Changed != null)
				{
					Changed();
				}
			}
		}

		public IExcelColumn Column
		{
			get
			{
				column.FormatTemplate = FormatTemplate;
				column.Sources = Sources;
				return column;
			}
			set
			{
				column = value as CompositeExcelColumn;
				Refresh();
			}
		}

		public string SourcesNumbered
		{
			get
			{
				string sourcesNumbered = string.Empty;
				// Lists each source as "index - name" on its own line, for example sources Name
				// and City give "0 - Name", then "1 - City".
				for (int i = 0; i < Sources.Count; i++)
				{
					sourcesNumbered += i + " - " + Sources[i].DisplayName + Environment.NewLine;
				}
				return sourcesNumbered;
			}
		}

		public string FormatExample
		{
			get
			{
				string formatExample = FormatTemplate;
				// Swaps each placeholder {i} for the i-th source's display name: template "{0},
				// {1}" with sources Name and City yields "Name, City". Placeholders with no
				// matching source index stay as typed.
				for (int i = 0; i < Sources.Count; i++)
				{
					formatExample = formatExample.Replace("{" + i + "}", Sources[i].DisplayName);

				}
				return formatExample;
			}
			set
			{
				// The assigned value is not stored; setting this only re-raises the notification
				// and Changed.
				Notify(() => FormatExample);

				if (Changed != null)
				{
					Changed();
				}
			}
		}

		public CompositeColumnDetailViewModel(Views.CompositeColumnDetailView view)
			: base(view)
		{
			View.ChangeSources += OnChangeSources;
		}

		private void OnChangeSources()
		{
            var itemPropertyMapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<TItem>();

            var builder =
				new ItemPropertyMapperExcelColumnBuilder<TItem>(AvailableAttributeHierarchyBuilder.Create<TItem>(itemPropertyMapper, new ExcelExportAvailableAttributeRuleProvider()), 
                    ItemPropertyMapperAttributeDescriptorBuilder.Create<TItem>(itemPropertyMapper));

			// The full set of attributes the export builder offers for TItem. isOptionAssignable
			// lets the dialog accept only attributes whose StringId appears in this set.
			List<IAttributeDescriptor> attributeDescriptors = builder.GetAllAttributeDescriptors().ToList();

			Func<IAttributeDescriptor, bool> isOptionAssignable = descriptor => attributeDescriptors.Any(
				legalDesc => legalDesc.Attribute.StringId == descriptor.Attribute.StringId
			);

			// Keeps the offered attributes already used by any current source, matched by
			// StringId. The query is lazy, so Sources is read when CreateFrom enumerates it.
			IEnumerable<IAttributeDescriptor> alreadyAssignedColumnsAttributesDescriptors = attributeDescriptors
				.Where(desc => Sources
					.SelectMany(col => col.AttributeDefinitions)
					.Select(ad => ad.StringId)
					.Contains(desc.StringId)
				);

			var sds = new AttributeFactory(builder.SingleAttributeBuilder).CreateFrom(alreadyAssignedColumnsAttributesDescriptors);

			var dialog = new RequestSelectMultipleAttributesDialog(typeof (TItem), sds, isOptionAssignable,
				Languages.Language.GetLang("LANG_CHOOSE_COLUMNS_TO_INCLUDE"), new ExcelExportAvailableAttributeRuleProvider());
			Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.Publish(dialog);

			// A cancelled dialog leaves Sources untouched. The result is read as soon as Publish
			// returns.
			if (!dialog.WasDialogClosedSuccessfully)
			{
				return;
			}

			var simpleColumns = new List<IExcelColumn>();
			dialog.SelectedAttributes.ForEach(selectedDescriptor =>
			{
				simpleColumns.Add(new ExcelColumn(selectedDescriptor));
			});

			// Replaces the whole list, so existing template placeholders now point at the new
			// columns by index.
			Sources = simpleColumns;
			Refresh();
		}

		/// <summary>
		/// All four properties depend on the stored column, so all of them are re-notified
		/// together.
		/// </summary>
		private void Refresh()
		{
			Notify(() => Sources);
			Notify(() => FormatTemplate);
			Notify(() => SourcesNumbered);
			Notify(() => FormatExample);
		}
	}
}
