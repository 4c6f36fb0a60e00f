/*
 * Base classes for non-root report nodes. The non-generic level supplies icon, overlay placement
 * and an untyped ModelObject, and reports itself as parent of no item; the generic level binds a
 * typed DbParametricItem model, a white background, and exposes that model as ModelObject.
 */
using Frontend.WPF.Icons;
using System.Windows.Media;
using Infrastructure.ORM;
using Desktop.Reports.Commands.ContextMenuItemsCommands;
using Frontend.Controls.WPF.BasicTreeView;

namespace Desktop.Reports.ReportViewModels
{
    public abstract class ReportViewModel : ReportTreeItemViewModel
    {
        public virtual string Overlay => null;

        protected ReportViewModel(IReportContextMenuCommandFactory factory) : base(factory)
        {
        }

        public override bool IsRoot => false;

        public virtual OverlayIconPlacement OverlayPlacement => OverlayIconPlacement.BottomRight;

        public abstract string Icon { get; }

        /// <summary>
        /// Returns false for any item, so these nodes act as leaves in parent lookups.
        /// </summary>
        public override bool IsParentOf(object parametricItem)
        {
            return false;
        }

        public abstract object ModelObject { get; }
    }

    public abstract class ReportViewModel<T> : ReportViewModel, ITreeItemViewModel<T> where T : DbParametricItem
    {
        public override Brush BackgroundBrush { get; } = Brushes.White;

        protected ReportViewModel(IReportContextMenuCommandFactory factory) : base(factory)
        {
        }

        public abstract T Model { get; }

        /// <summary>
        /// Lets code holding only the non-generic type reach the same object as Model.
        /// </summary>
        public override object ModelObject => Model;
    }
}
