/*
 * A view model for one selectable image layout, identified by key and icon. Setting IsSelected
 * raises a property notification and the SelectionChanged weak event, passing itself.
 */
using Frontend.WPF.PropertyChanged;
using Infrastructure.Notification;

namespace Desktop.Reports.ImageLayout
{
	public class ImageLayoutViewModel : PropertyChangedImpl
	{
		private bool isSelected;


		public ImageLayoutViewModel(string layoutKey, string layoutIcon)
		{
			LayoutKey = layoutKey;
			Icon = layoutIcon;
			SelectionChanged = new WeakEvent<ImageLayoutViewModel>();
		}

		public WeakEvent<ImageLayoutViewModel> SelectionChanged { get; set; }

		public string LayoutKey { get; }
		public string Icon { get; }

		public bool IsSelected
		{
			get { return isSelected; }
			// The notification and the event fire on every set, even when the value is unchanged.
			set
			{
				isSelected = value;
				Notify(nameof(IsSelected));
				SelectionChanged.Fire(this);
			}
		}
	}
}
