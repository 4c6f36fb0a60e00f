namespace Torvoza.Galtenix.View
{
    using System.Windows;

    /// <summary>
    /// The function planner's diagram list dialog (MainViewModel.EditCurrentDiagrams): the diagrams of the
    /// current level or project, with the selected one's name, description and scale, and New/Delete/Save.
    /// Its state lives in DiagramEditViewModel.
    /// </summary>
    public partial class DiagramEditWindow : Window, Frontend.WPF.View.IView
    {
        public DiagramEditWindow()
        {
            InitializeComponent();
        }
    }
}
