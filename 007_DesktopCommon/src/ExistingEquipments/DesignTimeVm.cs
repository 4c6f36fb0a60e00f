/*
 * Supplies fixed sample data for the existing-equipment dialog at design time: a title, a
 * command-area flag and caption, and two toolbar buttons backed by a command that does nothing.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Desktop.Common.Specification;
using Desktop.Common.Specification.ViewModels;
using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.ExistingEquipments
{
    internal class DesignTimeVm
    {
        public string Title => "Existing Equipment Dialog";

        public bool ShowTabCommandButtonArea => true;

        public string CommandText => "Operations:";

        /// <summary>
        /// Builds a new collection on every read, so each binding gets its own two buttons. Each
        /// button has its own mediator created with the "designtime" name and a DummyCommand
        /// carrying its caption.
        /// </summary>
        public ObservableCollection<IToolbarButtonViewModel> TabSpecificButtons
        {
            get
            {
                var buttonVms = new ObservableCollection<IToolbarButtonViewModel>();

                buttonVms.Add(new ToolbarButtonViewModel(new Mediator("designtime"), new DummyCommand("Up"))
                {
                    Image = "arrow-33.png",
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_IMAGE_UP"
                });

                buttonVms.Add(new ToolbarButtonViewModel(new Mediator("designtime"), new DummyCommand("Down"))
                {
                    Image = "arrow-34.png",
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_IMAGE_UP"
                });

                return buttonVms;
            }
        }
    }

    /// <summary>
    /// Command with only a caption: it passes null to the base constructor, executing it does
    /// nothing, and it asks for no permissions, so the sample buttons need no real command logic.
    /// </summary>
    internal class DummyCommand : DesktopCommand
    {
        public DummyCommand(string title) : base(null)
        {
            Title = title;
        }

        public override string Title { get; }

        protected override void ExecuteCore(dynamic parameter)
        {
            
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
