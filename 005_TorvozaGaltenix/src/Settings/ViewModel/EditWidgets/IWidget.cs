/*
 * Edit widget that holds string data, tracks unsaved changes, raises Changed, can refresh or roll
 * back its input, and exposes its view.
 */
using System;
using Torvoza.Galtenix.Settings.View.EditWidgets;

namespace Torvoza.Galtenix.Settings.ViewModel.EditWidgets
{
    public interface IWidget : IValidable
    {
        event Action Changed;

        bool IsDirty { get; }
        string Data { get; }
        IWidgetView View { get; }

        void Refresh();
        void Rollback();

        void Focus();
    }
}
