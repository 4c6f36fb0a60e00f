/*
 * Edits a comma-separated list of attribute string ids for TItem. Rollback parses the stored value
 * into ListBoxValue entries, resolving each id through the builder and dropping ids it cannot
 * resolve. OpenDialog publishes a multi-attribute picker request on the global messenger and, on
 * success, replaces the entries with the picked attributes. Data joins the current ids with
 * commas, and IsDirty compares that string to the original.
 */
namespace Torvoza.Galtenix.Settings.ViewModel.EditWidgets
{
    using Language = Languages.Language;
	using Desktop.Common.Events;
	using Frontend.Controls.WPF.AttributePicker;
	using Frontend.Controls.WPF.Misc;
	using Frontend.Infrastructure;
	using Frontend.Infrastructure.Commands;
	using Frontend.Infrastructure.Notification;
	using Infrastructure.ORM;
	using Infrastructure.ORM.Attribute;
	using Infrastructure.ORM.AvailabilityRules;
	using Integration.Office.ExcelExport;
	using Languages;
	using Torvoza.Galtenix.Settings.View.EditWidgets;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;

	public class ColumnSelectWidgetViewModel<TItem> : WidgetViewModel<ColumnSelectWidgetView>
		where TItem : DbParametricItem, new()
	{
		#region fields

		private readonly string originalValue;
		private readonly Model.ISettingsColumn column;
		private readonly ItemPropertyMapperExcelColumnBuilder<TItem> builder;

		#endregion

		#region ctors

		public ColumnSelectWidgetViewModel(ColumnSelectWidgetView view, Model.ISettingsColumn column, string value)
			: base(view, column)
		{
			// The command parameter is ignored; every execution opens the picker.
			this.SelectColumnsCommand = new DelegateCommand(obj =>
			{
				this.OpenDialog();
			});

			this.column = column;
			this.originalValue = value;

			// The builder must exist before Rollback below, because Rollback resolves ids through
			// it.
			var propertyMapper = LegacyItemPropertyMapperFactory.Create<TItem>();
			this.builder = new ItemPropertyMapperExcelColumnBuilder<TItem>
				(
					propertyMapper,
					Infrastructure.ORM.Property.ItemPropertyMapperAttributeDescriptorBuilder.Create<TItem>(propertyMapper)
				);

			// Fills Elements from the original value, so Data and IsDirty work right after
			// construction.
			this.Rollback();
		}

		#endregion

		#region public properties

		public DelegateCommand SelectColumnsCommand
		{
			get; private set;
		}

		#endregion

		#region public interface

		public IEnumerable<ListBoxValue> Elements
		{
			get; set;
		}

		#endregion

		#region overrides

		public override string Data
		{
			get
			{
				// Entries with ids "A" and "B" give "A,B", and no entries give "".
				return string.Join(",", this.Elements.Select(i => i.Data));
			}
		}

		public string HelpText
		{
			get
			{
				return this.column.HelpText;
			}
		}

		public override bool IsDirty
		{
			// This is a plain string comparison. An original "A,,B" loads as A and B, so Data is
			// "A,B" and the widget reads as dirty right after loading.
			get { return this.originalValue != this.Data; }
		}

		public override bool IsValid
		{
			get { return true; }
		}

		public override void Refresh()
		{
			this.Notify(() => this.LabelForeground);
			this.Notify(() => this.Errors);
			this.Validation.Refresh();
			this.Notify(() => this.IsDirty);
			this.Notify(() => this.IsValid);
			this.Notify(() => this.Elements);
		}

		public override void Rollback()
		{
			// Blank segments are skipped, so an empty original gives no entries.
			var attrIds = this.originalValue.Split(',').Where(i => !string.IsNullOrWhiteSpace(i));
			this.Elements = attrIds
				.Select(columnId =>
				{
					IAttributeDescriptor descriptor = this.builder.GetAttributeDescriptorForColumnId(columnId);
					// The builder returns null for an unknown id; that id is dropped by the filter
					// below.
					if (descriptor == null)
					{
						return null;
					}

					var result = new ListBoxValue(descriptor);
					// Editing one entry refreshes this widget and raises its Changed event.
					result.Value.Changed += () =>
					{
						this.Refresh();
						this.InvokeChanged();
					};

					return result;
				})
				.Where(i => i != null)
				.ToList();


			this.Refresh();
		}

		#endregion

		private void OpenDialog()
		{
			var legalAttributeDescriptors = this.builder.GetAllAttributeDescriptors().ToList();
			// The picker may offer only descriptors whose attribute StringId matches one that the
			// builder knows.
			Func<IAttributeDescriptor, bool> filter = descriptor => legalAttributeDescriptors.Any(legalDesc => legalDesc.Attribute.StringId == descriptor.Attribute.StringId);

			//Open AttributePicker to select new Columns:
			var viewableAttributes = new AttributeFactory(this.builder.SingleAttributeBuilder).CreateFrom(this.Elements.Select(a => a.Value.Current));

			var dialogRequest = new RequestSelectMultipleAttributesDialog
			(
				typeof(TItem),
				viewableAttributes,
				filter,
				Language.GetLang("LANG_CHOOSE_COLUMNS_TO_INCLUDE"),
				(IHierarchyAvailabilityRuleProvider)null
			);
			// The success flag and selection are read straight after Publish, so the request's
			// handler must fill them in during this call.
			Messenger.GlobalMessenger.Publish(dialogRequest);

			// If the dialog is cancelled, Elements stays as it was.
			if (!dialogRequest.WasDialogClosedSuccessfully)
			{
				return;
			}

			// Elements created here are subscribed to Changed, like those built by Rollback.
			this.Elements = dialogRequest.SelectedAttributes.Select(a =>
			{
				var result = new ListBoxValue(a);
				result.Value.Changed += () =>
				{
					this.Refresh();
					this.InvokeChanged();
				};

				return result;
			}).ToList();
			// Notifies the view of the new Elements and the recomputed dirty state.
			this.Refresh();
		}

		public class ListBoxValue : INotifyPropertyChanged
		{
			public ListBoxValue(IAttributeDescriptor attributeDescriptor)
			{
				this.Value = new Editable<IAttributeDescriptor>(attributeDescriptor);
				// Raises a Foreground change whenever the descriptor changes, so the entry's
				// colour follows its dirty state.
				this.Value.Changed += () =>
				{
					this.OnPropertyChanged("Foreground");
				};
			}

			public event PropertyChangedEventHandler PropertyChanged;

			public string Description
			{
				get { return this.Value.Current.ExtendedLabel; }
			}

			public Editable<IAttributeDescriptor> Value
			{
				get; private set;
			}

			public string Foreground
			{
				get { return this.Value.IsDirty ? "DarkGoldenRod" : "Black"; }
			}

			public string Data
			{
				// This StringId is the token that the widget's Data joins and that Rollback
				// resolves.
				get { return this.Value.Current.Attribute.StringId; }
			}

			protected virtual void OnPropertyChanged(string propertyName)
			{
				var handler = this.PropertyChanged;
				if (handler != null)
				{
					handler(this, new PropertyChangedEventArgs(propertyName));
				}
			}
		}
	}
}
