/*
 * Edits a single choice from the options of the column's first ComboSettingsColumn decoration. The
 * stored value is matched by label, and Data writes the label back. Edits to the Editable refresh
 * the widget and raise Changed.
 */
namespace Torvoza.Galtenix.Settings.ViewModel.EditWidgets
{
	using Frontend.Controls.WPF.Misc;
	using Torvoza.Galtenix.Settings.Model;
	using Torvoza.Galtenix.Settings.View.EditWidgets;
	using System.Collections.Generic;
	using System.Linq;

	public class ComboWidgetViewModel : WidgetViewModel<ComboWidgetView>
	{
		public ComboWidgetViewModel(ComboWidgetView view, string value, ISettingsColumn column) : base(view, column)
		{
			// If no label matches, the first option is used. For example, "Blue" against ["Red",
			// "Green"] selects "Red" as the original, so the widget is not dirty even though Data
			// differs from the stored value.
			if (this.List.Select(x => x.Label).Contains(value))
			{
				this.Value = new Editable<ComboValue>(this.List.FirstOrDefault(x => x.Label == value));
			}
			else
			{
				this.Value = new Editable<ComboValue>(this.List.FirstOrDefault());
			}

			this.Value.Changed += this.Value_Changed;
		}

		public Editable<ComboValue> Value { get; private set; }

		public IEnumerable<ComboValue> List
		{
			// This property runs the Values delegate on every access, so the constructor may query
			// several times.
			get { return ((SettingsColumnDecorator)this.Column).Decorations.OfType<ComboSettingsColumn>().First().Values; }
		}

		public override bool IsDirty
		{
			get { return this.Value.IsDirty; }
		}

		public override bool IsValid
		{
			get { return !this.Errors.Any(); }
		}

		public override string Data
		{
			// An empty option list leaves Current null, which is written back as "".
			get { return this.Value.Current == null ? string.Empty : this.Value.Current.Label; }
		}

		public override void Refresh()
		{
			this.Notify(() => this.LabelForeground);
			this.Notify(() => this.Errors);
			this.Validation.Refresh();
			this.Notify(() => this.IsDirty);
			this.Notify(() => this.IsValid);
			this.Notify(() => this.Value);
		}

		public override void Rollback()
		{
			this.Value.Rollback();
			this.Refresh();
		}

		private void Value_Changed()
		{
			this.Refresh();
			this.InvokeChanged();
		}
	}
}
