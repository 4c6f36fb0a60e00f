/*
 * Declares saving a layout string under a key and loading a layout by key and perspective type.
 */
using SYVARO.MainWindow.Layout;

namespace SYVARO.Toolbar.ViewModels.Perspectives
{
    internal interface IPerspectivePersisterService
    {
        void Save(Key key, string newLayout);
        /// <summary>
        /// The caller supplies defaultLayout, which a loader can return when no layout has been
        /// saved for the key.
        /// </summary>
        Layout Load(Key key, Desktop.Common.Perspective.PerspectiveTypes perspectiveType, Layout defaultLayout);
    }
}
