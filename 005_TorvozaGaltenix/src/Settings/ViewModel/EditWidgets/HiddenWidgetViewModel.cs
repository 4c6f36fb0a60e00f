/*
 * Carries a stored value through unchanged without editing it. Data returns the constructor's
 * value, the widget is never dirty and always valid, and Refresh and Rollback do nothing.
 */
namespace Torvoza.Galtenix.Settings.ViewModel.EditWidgets
{
	using Torvoza.Galtenix.Settings.Model;
	using Torvoza.Galtenix.Settings.View.EditWidgets;

	public class HiddenWidgetViewModel : WidgetViewModel<HiddenWidgetView>
	{
		#region fields

		private readonly string value;

		#endregion

		#region ctors

		public HiddenWidgetViewModel(HiddenWidgetView view, string value, ISettingsColumn column) : base(view, column)
		{
			this.value = value;
		}

		#endregion

		#region overrides

		public override bool IsValid
		{
			get { return true; }
		}

		public override bool IsDirty
		{
			get { return false; }
		}

		public override string Data
		{
			get { return this.value; }
		}

		public override void Refresh()
		{
		}

		public override void Rollback()
		{
		}

		#endregion
	}
}
