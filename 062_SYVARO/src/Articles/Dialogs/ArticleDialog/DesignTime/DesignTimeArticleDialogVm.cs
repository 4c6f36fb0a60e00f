/*
 * Gives the article dialog fixed sample data for the designer: a title, a visible command area, a
 * label and two toolbar buttons. The buttons wrap DummyCommand, which is always executable and
 * does nothing. This lets the buttons render without real command logic or permission rules.
 */
using System.Collections.ObjectModel;
using Desktop.Common.Commands;
using Desktop.Common.Toolbar.Controls;

namespace SYVARO.Articles.Dialogs.ArticleDialog.DesignTime
{
    public class DesignTimeArticleDialogVm
    {
        public string Title
        {
            get
            {
                return "Article Dialog";
            }
        }

        public bool ShowTabCommandButtonArea
        {
            get { return true; }
        }

        public string CommandText
        {
            get
            {
                return "Operations:";
            }
        }

        /// <summary>
        /// Each read builds a new collection with new button view models.
        /// </summary>
        public ObservableCollection<IToolbarButtonViewModel> TabSpecificButtons
        {
            get
            {
                return new ObservableCollection<IToolbarButtonViewModel>()
                           {
                               new ToolbarButtonViewModel(Desktop.Common.Notification.Mediator.Instance, new DummyCommand("Up"))
                                   {
                                        Image = "arrow-33.png",
                                        UseLargeIcon = false,
                                        ToolTipConstant = "LANG_TOOLTIP_IMAGE_UP",
                                   },
                               new ToolbarButtonViewModel(Desktop.Common.Notification.Mediator.Instance, new DummyCommand("Down"))
                                   {
                                        Image = "arrow-34.png",
                                        UseLargeIcon = false,
                                        ToolTipConstant = "LANG_TOOLTIP_IMAGE_UP",
                                   },
                           };
            } 
        }
    }

    public class DummyCommand : MidafenCommand
    {
        /// <summary>
        /// Passes null as the scope, so nothing in this class may use Scope.
        /// </summary>
        public DummyCommand(string title) : base(null)
        {
            this.Title = title;
        }

        /// <summary>
        /// Get-only auto property, assigned once in the constructor.
        /// </summary>
        public override string Title { get; }

        public override bool CanExecute(object parameter)
        {
            // Always true, so the sample buttons appear enabled.
            return true;
        }

        public override void Execute(object parameter)
        {
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new System.Collections.Generic.List<IStaticPermissionCheck>();
        }
    }
}
