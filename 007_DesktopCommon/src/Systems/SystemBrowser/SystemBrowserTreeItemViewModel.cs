/*
 * Abstract base for rows in the system browser tree that wraps an OccurrenceOrSystem model and
 * exposes label, image, font and colour values for binding; Refresh also re-announces the font
 * values.
 */
namespace Desktop.Common.Systems.SystemBrowser
{
    using System.Windows.Media;
    using Domain.Systems;
    using Frontend.Controls.WPF.TreeView;
    using Frontend.WPF.View;

    public abstract class SystemBrowserTreeItemViewModel : BaseTreeItemViewModel<OccurrenceOrSystem>
    {
        public abstract ImageSource Image { get; }

        public override string Label => this.OccurrenceOrSystem.Label;

        public virtual string FontWeight => "Normal";

        public virtual string FontStyle => "Normal";

        /// <summary>
        /// Read-only models are shown grey; all others keep the base class colour.
        /// </summary>
        public override string Foreground => Model.IsReadOnly ? "Gray" : base.Foreground;

        protected OccurrenceOrSystem OccurrenceOrSystem { get; set; }

        protected SystemBrowserTreeItemViewModel(OccurrenceOrSystem model, IView view) : base(model, view, false)
        {
            this.OccurrenceOrSystem = model;
        }

        public override void Refresh()
        {
            base.Refresh();

            // Subclasses may override the font values, so bound views are told to read them again
            // after each refresh.
            Notify(() => this.FontStyle);
            Notify(() => this.FontWeight);
        }
    }
}
