/*
 * View of an edit widget: an adjustable label width and a call that moves focus to its control.
 */
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Settings.View.EditWidgets
{
    public interface IWidgetView : IView
    {
        double LabelWidth { get; set; }
        void FocusOnControl();
    }
}
