/*
 * Shows a validable model's errors and makes the validation view visible only while the model is
 * invalid. It reads the model on every access, so the owner must call Refresh after changes for
 * the view to update.
 */
namespace Torvoza.Galtenix.Settings.ViewModel.EditWidgets
{
	using Frontend.WPF.ViewModel;
	using Torvoza.Galtenix.Settings.View.EditWidgets;
	using System.Collections.Generic;
	using System.Windows;

	public class ValidationViewModel : ViewModelBase<ValidationView>
	{
		#region fields

		private readonly IValidable model;

		#endregion

		#region ctors

		public ValidationViewModel(ValidationView view, IValidable model)
			: base(view)
		{
			this.model = model;
		}

		#endregion

		#region public properties

		public IEnumerable<string> Errors
		{
			get { return this.model.Errors; }
		}

		public Visibility IsVisible
		{
			get { return this.model.IsValid ? Visibility.Collapsed : Visibility.Visible; }
		}

		#endregion

		public void Refresh()
		{
			this.Notify(() => this.Errors);
			this.Notify(() => this.IsVisible);
		}
	}
}
