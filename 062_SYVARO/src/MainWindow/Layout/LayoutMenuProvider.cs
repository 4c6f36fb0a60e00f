/*
 * Supplies the toolbar's layout menu: one item per known layout of the current perspective, and
 * clicking an item loads that layout into the selected perspective button.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Desktop.Common.Perspective;
using Frontend.Infrastructure.Commands;
using Torvoza.Galtenix.Language;
using SYVARO.MainWindow.ViewModels;
using SYVARO.Toolbar.ViewModels.Perspectives;

namespace SYVARO.MainWindow.Layout {
	public class LayoutMenuProvider : Desktop.Common.Toolbar.Controls.IMenuItemProvider {
		private readonly LayoutManager layoutManager;
		private readonly IPerspectiveManager perspectiveManager;

		public LayoutMenuProvider(LayoutManager layoutManager, IPerspectiveManager perspectiveManager) {
			this.layoutManager = layoutManager;
			this.perspectiveManager = perspectiveManager;
			this.IsEnabled = true;
			this.IsForReports = false;
		}

		public bool CanBeVisible => true;
		public bool IsEnabled { get; }
		public bool IsForReports { get; }
		public Infrastructure.Notification.WeakEvent IsEnabledChanged { get; set; } = new Infrastructure.Notification.WeakEvent();

		/// <summary>
		/// Built anew on every read, so the items follow the perspective current at that moment
		/// rather than at construction.
		/// </summary>
		public IList<object> MenuItems {
			get {
				var items = new List<object>();

				foreach (var layout in this.layoutManager.Layouts
					.Where(l => l.ForPerspective == this.perspectiveManager.CurrentPerspective)) {

					items.Add(new MenuItem {
						Header = layout.Name,
						Command = new DelegateCommand(
							o => {
								// The selected button is looked up when the item is clicked, not
								// when the menu is built; First throws if no button is selected.
								MidafenViewModel.Instance.Perspectives.Perspectives.First(button => button.IsSelected).LoadLayout(layout);
							}
					)}
					);
				}

				return items;
			}
		}
	}
}
