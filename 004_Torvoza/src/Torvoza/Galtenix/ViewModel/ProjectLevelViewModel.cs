/*
 * Tree node for the project root. Its label is read from ProjectBase.CurrentInstance on every
 * access, so it follows the current project's name.
 */
using Frontend.Controls.WPF.TreeView;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.ViewModel
{
    public class ProjectLevelViewModel : TreeViewItemViewModel
    {
        #region Properties

        public override string Label => ProjectBase.CurrentInstance.Name;

        #endregion

        #region Constructors

        public ProjectLevelViewModel()
        {
        }

        #endregion
    }
}
