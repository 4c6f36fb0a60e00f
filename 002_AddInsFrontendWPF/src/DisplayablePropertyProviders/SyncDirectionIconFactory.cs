/*
 * Creates the WPF user controls shown beside linked property rows: a key icon, one icon for each
 * sync direction, and a blank spacer for unmarked rows. Each control is constructed inside
 * DispatcherHelper.Invoke, as WPF controls are tied to the thread that creates them.
 */
namespace AddIns.Frontend.WPF.DisplayablePropertyProviders {
    using global::Frontend.WPF.Multithreading;
    using System.Windows.Controls;

    public class SyncDirectionIconFactory : ISyncDirectionIconFactory {

        private readonly IPluginLanguageConstantHelper languageConstantHelper;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="languageConstantHelper">Language constant helper</param>
        public SyncDirectionIconFactory(IPluginLanguageConstantHelper languageConstantHelper) {
            this.languageConstantHelper = languageConstantHelper;
        }

        /// <inheritdoc />
        public UserControl CreateKeyIcon() {
            return DispatcherHelper.Invoke(() => new SyncDirectionKeyIconView());
        }

        /// <inheritdoc />
        public UserControl CreateToGaltenixIcon(string externalAttributeLabel) {
            // Each direction icon receives the external attribute label plus a localized text from
            // the language helper, with a separate constant for each direction.
            return DispatcherHelper.Invoke(() => new SyncDirectionToGaltenixIconView(externalAttributeLabel, languageConstantHelper.GetExternalToGaltenixSyncDirectionLanguageConstant()));
        }

        /// <inheritdoc />
        public UserControl CreateToExternalIcon(string externalAttributeLabel) {
            return DispatcherHelper.Invoke(() => new SyncDirectionToExternalIconView(externalAttributeLabel, languageConstantHelper.GetGaltenixToExternalSyncDirectionLanguageConstant()));
        }

        /// <inheritdoc />
        public UserControl CreateEmptySpaceIconView() {
            // Used to pad the unmarked rows in groups that already contain marked ones, so every
            // row in such a group carries custom content.
            return DispatcherHelper.Invoke(() => new EmpySpaceIconView());
        }
        
    }
}
