/*
 * Menu command that saves the current docking layout as the default of the selected perspective
 * through the main view model, and does nothing when no main window instance exists.
 */
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Torvoza.Galtenix.Language;
using SYVARO.MainWindow.ViewModels;

namespace SYVARO.MainWindow.Commands {
	public class SaveDefaultPerpectiveCommand : MidafenCommand {
		public SaveDefaultPerpectiveCommand(Mediator scope) : base(scope) {
		}

		public override string Title => Language.GetLang("LANG_SAVE_LAYOUT");

		public override bool CanExecute(object parameter) {
			return true;
		}

		public override void Execute(object parameter) {
			if (MidafenViewModel.Instance != null) {
				MidafenViewModel.Instance.SaveDefaultLayoutOnSelectedPerspective();	
			}
		}

		/// <summary>
		/// Returns an empty list, so no minimum permission is demanded for this command.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() {
			return new System.Collections.Generic.List<IStaticPermissionCheck>();
		}
	}
}
