/*
 * Code-behind for the attribute configuration editor. The new, copy and rename handlers ask for a
 * name in a modal text dialog and pass it to the view model held in DataContext.
 */
using System.Windows;
using Frontend.Controls.WPF;
using Torvoza.Galtenix.ViewModel;

namespace Torvoza.Galtenix.View
{
    public partial class AttributeConfigurationEditWindow
    {
        public AttributeConfigurationEditWindow()
        {
            InitializeComponent();
        }

        private void CreateNewClick(object sender, RoutedEventArgs e)
        {
            CreateNewOrCopied(false);
        }

        private void CopyClick(object sender, RoutedEventArgs e)
        {
            CreateNewOrCopied(true);
        }

        /// <summary>
        /// An empty or cancelled name does nothing; the copyFromSelected flag is passed on
        /// unchanged to the view model.
        /// </summary>
        private void CreateNewOrCopied(bool copyFromSelected)
        {
            var input = new UserTextInputWindow { Label = "Name:", Title = "Choose name", Owner = this, ShowInTaskbar = false, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            input.ShowDialog();

            if (!string.IsNullOrEmpty(input.Value))
            {
                ((AttributeConfigurationEditViewModel)DataContext).CreateNewAttributeConfiguration(input.Value, copyFromSelected);
            }
        }

        private void Rename(object sender, RoutedEventArgs routedEventArgs)
        {
            var editViewModel = ((AttributeConfigurationEditViewModel)DataContext);

            // Requires a selected configuration, because its current name pre-fills the dialog.
            var input = new UserTextInputWindow { Label = "Name:", Title = "Choose name", Value = editViewModel.SelectedAttributeConfiguration.Name, Owner = this, ShowInTaskbar = false, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            input.ShowDialog();

            if (!string.IsNullOrEmpty(input.Value))
            {
                editViewModel.SelectedAttributeConfiguration.Name = input.Value;
                // The name is saved at once, even if it equals the old one.
                editViewModel.SelectedAttributeConfiguration.SaveConfiguration();
            }
        }
    }
}
