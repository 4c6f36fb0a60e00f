/*
 * Base for the settings edit widgets. It holds the column, resolves label and help text through
 * language lookups, owns a ValidationViewModel bound to itself, and derives Errors by validating
 * the subclass's Data against the column. Subclasses supply Data, IsDirty, IsValid, Refresh and
 * Rollback, and call InvokeChanged after an edit.
 */
namespace Torvoza.Galtenix.Settings.ViewModel.EditWidgets
{
	using Language = Languages.Language;
	using Frontend.WPF.ViewModel;
	using Languages;
	using Torvoza.Galtenix.Settings.Model;
	using Torvoza.Galtenix.Settings.View.EditWidgets;
	using System;
	using System.Collections.Generic;
	using System.Windows;

	public abstract class WidgetViewModel<T> : ViewModelBase<IWidgetView>, IWidget, IValidable
		where T : IWidgetView
	{
		#region fields

		private ISettingsColumn column;

		#endregion

		#region ctors

		protected WidgetViewModel(T view, ISettingsColumn column) : base(view)
		{
			// The validation view model receives this widget and reads Errors and IsValid from it
			// on demand.
			this.Validation = new ValidationViewModel(new ValidationView(), this);
			this.column = column;

			string translation;
			// An untranslated label falls back to the raw key. Untranslated help text becomes
			// empty, which HelpTextVisibility hides.
			this.Label = Language.TryGetLang(this.column.ColumnLabel, out translation) ? translation : this.column.ColumnLabel;
			if (!string.IsNullOrEmpty(this.column.HelpText))
			{
				this.HelpText = Language.TryGetLang(this.column.HelpText, out translation) ? translation : string.Empty;
			}
		}

		#endregion

		#region public events

		public event System.Action Changed;

		#endregion

		#region public properties

		public bool IsEnabled
		{
			// Any ReadOnlySettingsColumn decoration disables the widget.
			get { return !this.column.IsA<ReadOnlySettingsColumn>(); }
		}

		public string Label
		{
			get; private set;
		}

		public string HelpText
		{
			get; private set;
		}

		IWidgetView IWidget.View
		{
			get { return this.View; }
		}

		public ValidationViewModel Validation
		{
			get; private set;
		}

		public IEnumerable<string> Errors
		{
			get
			{
				// This is recomputed from the current Data on every read.
				return this.column.Validate(this.Data);
			}
		}

		#endregion

		#region overrides
		public abstract bool IsValid
		{
			get;
		}

		public abstract bool IsDirty
		{
			get;
		}

		public abstract string Data
		{
			get;
		}

		public abstract void Refresh();
		public abstract void Rollback();

		#endregion

		public void Focus()
		{
			this.View.FocusOnControl();
		}

		protected void InvokeChanged()
		{
			this.Changed();
		}

		#region protected properties

		protected ISettingsColumn Column { get { return this.column; } }

		#endregion

		#region notifications

		public Visibility HelpTextVisibility
		{
			get { return string.IsNullOrWhiteSpace(this.HelpText) ? Visibility.Hidden : Visibility.Visible; }
		}


		public string LabelForeground
		{
			// The label turns Goldenrod while the widget's value differs from its original.
			get { return this.IsDirty ? "Goldenrod" : "Black"; }
		}

		#endregion
	}
}
