using System.Windows.Controls;

namespace Torvoza.Galtenix.Revit.Views
{
    /// <summary>
    /// The plug-in's tab in Revit's options dialog (GaltenixRevitPlugin.OnDisplayingOptionsDialog):
    /// the OptionsWindowViewModel's settings; the dialog's OK saves them.
    /// </summary>
    public partial class OptionsView : UserControl
    {
        public OptionsView()
        {
            InitializeComponent();
        }
    }
}
