/*
 * Edit dialog view that raises Ok, Cancel, Undo and Displayed events and can be closed.
 */
using System;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Settings.View
{
    public interface IEditView : IView
    {
        event Action Ok;
        event Action Cancel;
        event Action Undo;
        event Action Displayed;

        void Close();
    }
}
