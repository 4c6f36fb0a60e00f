/*
 * Code-behind for a dialog window; its constructor only builds the layout defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Frontend.Controls.WPF.Lists;
using Frontend.WPF.Dialogs;
using Domain;
using Dialogs = Desktop.Common.DialogServices;


namespace Desktop.Systems.DialogServices
{
    /// <summary>
    /// Interaction logic for CreateSystemComponentView.xaml
    /// </summary>
    public partial class CreateSystemComponentView : DialogWindow
    {
        public CreateSystemComponentView()
        {
            InitializeComponent();
        }
    }
}
