/*
 * Edits a set of checked options taken from the column's ComboSettingsColumn decoration. Rollback
 * builds one ListBoxValue per option and checks it when the option's key appears in the stored
 * comma-separated value. The key is the option's Data up to the first Constants.EM_DASH, trimmed.
 * Data joins the keys of the checked entries with commas. Each checkbox edit refreshes the widget
 * and raises Changed.
 */
namespace Torvoza.Galtenix.Settings.ViewModel.EditWidgets
{
	using Torvoza.Galtenix.Settings.Model;
	using Torvoza.Galtenix.Settings.View.EditWidgets;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;

	public class MultiSelectWidgetViewModel : WidgetViewModel<MultiSelectWidgetView>
	{
		#region fields

		private readonly string originalValue;
		private readonly ISettingsColumn column;

		#endregion

		#region ctors

		public MultiSelectWidgetViewModel(MultiSelectWidgetView view, string value, ISettingsColumn column) : base(view, column)
		{
			this.column = column;
			this.originalValue = value;

			this.Rollback();
		}

		#endregion

		#region public properties

		public IEnumerable<ListBoxValue> Elements
		{
			get; private set;
		}

		#endregion

		#region overrides

		public override bool IsValid
		{
			get { return true; }
		}

		public override bool IsDirty
		{
			// Dirty means at least one checkbox differs from its initial state.
			get { return this.Elements.Any(x => x.Value.IsDirty); }
		}

		public override string Data
		{
			get
			{
				// Unchecked entries give "" and are filtered out here.
				var values = this.Elements.Select(x => x.Data).Where(x => !string.IsNullOrWhiteSpace(x));
				if (!values.Any())
				{
					return string.Empty;
				}
				// Checked entries with descriptions "A" and "C" give "A,C".
				return values.Aggregate((x1, x2) => x1 + "," + x2);
			}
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

		public sealed override void Rollback()
		{
			var comboSettingsColumn = ((SettingsColumnDecorator)this.column).As<ComboSettingsColumn>();
			// The stored segments are not trimmed while the keys are, so a stored "A, B" checks A
			// but not B.
			var values = this.originalValue.Split(',');

			this.Elements = comboSettingsColumn.Values.Select(x =>
			{
				// The option's Data serves as the description. Its key is the text before the
				// first Constants.EM_DASH, so a description of "A", the dash, then "Alpha" is
				// checked when "A" is stored.
				var listBoxValue = new ListBoxValue(x.Data, values.Contains(x.Data.Split(Constants.EM_DASH).First().Trim()));
				listBoxValue.Value.Changed += () =>
				{
					this.Refresh();
					this.InvokeChanged();
				};

				return listBoxValue;
			}).ToList();

			this.Refresh();
		}

		#endregion
	}

	public class ListBoxValue : INotifyPropertyChanged
	{
		public ListBoxValue(string description, bool isChecked)
		{
			this.Description = description;
			this.Value = new Frontend.Controls.WPF.Misc.Editable<bool>(isChecked);
			this.Value.Changed += () =>
			{
				this.OnPropertyChanged("Foreground");
			};
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public string Description
		{
			get; private set;
		}

		public Frontend.Controls.WPF.Misc.Editable<bool> Value
		{
			get; private set;
		}

		public string Foreground
		{
			get { return this.Value.IsDirty ? "DarkGoldenRod" : "Black"; }
		}

		public string Data
		{
			// Unchecked entries yield "", which the widget's Data drops.
			get { return this.Value.Current ? this.GetValueFromDescription() : string.Empty; }
		}

		protected virtual void OnPropertyChanged(string propertyName)
		{
			var handler = this.PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		private string GetValueFromDescription()
		{
			string result = string.Empty;
			// Uses the first em dash, as Rollback does, so the two agree for any number of
			// dashes in the description.
			int dashIdx = this.Description.IndexOf(Constants.EM_DASH);

			// Without the dash, the whole trimmed description is the key.
			if (dashIdx == -1)
			{
				result = this.Description.Trim();
			}
			else
			{
				result = this.Description.Substring(0, dashIdx).Trim();
			}
			return result;
		}
	}
}
