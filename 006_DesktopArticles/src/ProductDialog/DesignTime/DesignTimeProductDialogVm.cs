/*
 * Supplies fixed sample values for a product dialog's bindings at design time: a title, a flag
 * that shows the command button area, a label and two toolbar buttons. Each button wraps a command
 * whose execution does nothing and which requires no permissions.
 */
using System.Collections.ObjectModel;
using Desktop.Common.Commands;
using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Notification;

namespace Desktop.Articles.ProductDialog.DesignTime
{
	public class DesignTimeProductDialogVm
	{
		public string Title
		{
			get
			{
				return @"Article Dialog";
			}
		}
		public bool ShowTabCommandButtonArea
		{
			get
			{
				return true;
			}
		}

		public string CommandText
		{
			get
			{
				return "Operations:";
			}
		}
		public ObservableCollection<IToolbarButtonViewModel> TabSpecificButtons
		{
			get
			{
				// A new collection is built on every read, so each get returns separate button
				// instances.
				ObservableCollection<IToolbarButtonViewModel> commands = new ObservableCollection<IToolbarButtonViewModel>();
				commands.Add(new ToolbarButtonViewModel(new Mediator("designtime"), new DummyCommand("Up")) { Icon = "arrow-33.png", UseLargeIcon = false, ToolTipConstant = "LANG_TOOLTIP_IMAGE_UP" });
				commands.Add(new ToolbarButtonViewModel(new Mediator("designtime"), new DummyCommand("Down")) { Icon = "arrow-34.png", UseLargeIcon = false, ToolTipConstant = "LANG_TOOLTIP_IMAGE_UP" });
				return commands;
			}
		}
	}

	internal class DummyCommand : DesktopCommand
	{
		public DummyCommand(string title) : base(null)
		{
			this.Title = title;
		}

		public override string Title { get; }

		/// <summary>
		/// Executing this command has no effect.
		/// </summary>
		protected override void ExecuteCore(object parameter)
		{
		}

		protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return DesktopCommand.EmptyPermissionChecks;
		}
	}
}
