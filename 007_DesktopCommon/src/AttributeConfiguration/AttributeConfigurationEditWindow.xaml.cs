/*
 * Code-behind for the configuration edit window. The create, copy and rename handlers each ask for
 * a name in a modal text-input dialog centered on this window, then act on the view model in
 * DataContext. DataContext must be an AttributeConfigurationEditViewModel, or the casts throw.
 */
using System.Windows.Controls;
using Frontend.Controls.WPF;
using System.Windows;

namespace Desktop.Common.AttributeConfiguration
{
    public partial class AttributeConfigurationEditWindow
    {
        public AttributeConfigurationEditWindow()
        {
            InitializeComponent();
        }

        private void CreateNewClick(object sender, RoutedEventArgs e)
        {
            CreateNewOrCopied(copyFromSelected: false);

        }

        private void CopyClick(object sender, RoutedEventArgs e)
        {
            CreateNewOrCopied(copyFromSelected: true);
        }

        /// <summary>
        /// ShowDialog blocks until the prompt closes. A null or empty value is treated as cancel
        /// and creates nothing. copyFromSelected is passed to the view model unchanged.
        /// </summary>
        private void CreateNewOrCopied(bool copyFromSelected)
        {
            var dialog = new UserTextInputWindow
            {
                Label = Languages.Language.GetLang("LANG_NAME") + ":",
                Title = Languages.Language.GetLang("LANG_CHOOSE_NAME"),
                Owner = this,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            dialog.ShowDialog();

            if (!string.IsNullOrEmpty(dialog.Value))
            {
                ((AttributeConfigurationEditViewModel)DataContext).CreateNewAttributeConfiguration(dialog.Value, copyFromSelected);
            }
        }

        /// <summary>
        /// The prompt starts with the current name filled in. A non-empty result is written to the
        /// selected configuration and saved at once. A configuration must be selected, because its
        /// Name is read before the dialog opens.
        /// </summary>
        private void Rename(object sender, RoutedEventArgs routedEventArgs)
        {
            var viewModel = (AttributeConfigurationEditViewModel)DataContext;
            var dialog = new UserTextInputWindow
            {
                Label = "Name:",
                Title = Languages.Language.GetLang("LANG_CHOOSE_NAME"),
                Value = viewModel.SelectedAttributeConfiguration.Name,
                Owner = this,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            dialog.ShowDialog();

            if (!string.IsNullOrEmpty(dialog.Value))
            {
                viewModel.SelectedAttributeConfiguration.Name = dialog.Value;
                viewModel.SelectedAttributeConfiguration.SaveConfiguration();
            }
        }
    }
}
