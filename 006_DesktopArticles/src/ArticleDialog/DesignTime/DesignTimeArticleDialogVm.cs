/*
 * Supplies constant text, a display flag and two sample toolbar buttons in the shape of an article
 * dialog view model, with no state or services behind them. The buttons wrap DummyCommand, which
 * does nothing when run and adds no permission checks of its own.
 */
using System.Collections.ObjectModel;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Notification;

namespace Desktop.Articles.ArticleDialog.DesignTime
{
    // ReSharper disable once InconsistentNaming
    public class DesignTimeArticleDialogVm
    {
        #region Title
        public string Title
        {
            get { return @"Article Dialog"; }
        }
        #endregion

        #region ShowTabCommandButtonArea
        public bool ShowTabCommandButtonArea
        {
            get { return true; }
        }
        #endregion

        #region CommandText
        public string CommandText
        {
            get { return @"Operations:"; }
        }
        #endregion

        #region TabSpecificButtons
        public ObservableCollection<IToolbarButtonViewModel> TabSpecificButtons
        {
            get
            {
                // Each read builds new buttons, each with its own Mediator, so two reads never
                // return the same collection or button objects.
                var buttons = new ObservableCollection<IToolbarButtonViewModel>();
                buttons.Add(new ToolbarButtonViewModel(new Mediator("designtime"), new DummyCommand("Up")) { Icon = @"arrow-33.png", UseLargeIcon = false, ToolTipConstant = "LANG_TOOLTIP_IMAGE_UP" });
                buttons.Add(new ToolbarButtonViewModel(new Mediator("designtime"), new DummyCommand("Down")) { Icon = @"arrow-34.png", UseLargeIcon = false, ToolTipConstant = "LANG_TOOLTIP_IMAGE_UP" });
                return buttons;
            }
        }
        #endregion
    }

    /// <summary>
    /// A command whose only behavior is reporting the title passed to its constructor; executing it
    /// does nothing.
    /// </summary>
    internal class DummyCommand : DesktopCommand
    {
        public DummyCommand(string title)
            : base(null)
        {
            this.Title = title;
        }

        public override string Title { get; }

        protected override void ExecuteCore(object parameter)
        {
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // Returns the base class's EmptyPermissionChecks rather than any check of its own.
            return EmptyPermissionChecks;
        }
    }
}
