/*
 * Hosts the function program screen. It joins the room-level tree on one side with a legacy top
 * window on the other. When the tree reports a selection, the matching project or room level is
 * loaded into that window, if the window exists. The window comes from a starter object whose
 * Start and dispose callbacks are handed to the legacy content host.
 */
using System.Windows.Threading;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Frontend.WPF.Utils;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Classes;
using RoomLevel = Domain.RoomLevel;
using IProject = Domain.IProject;
using renraVo;
using StartFunctionProgramTopWindow = renraVo.StartFunctionProgramTopWindow;

namespace Galtenix.Client.Shell.FunctionProgram
{
    internal class FunctionProgramViewModel : ViewModelBase
    {
        private readonly Mediator scope;
        private readonly IProject project;
        private readonly UiThreadMarshaller threadMarshaller;

        private readonly FunctionProgramTreeViewModel treeView;
        private readonly StartFunctionProgramTopWindow startWindow;

        public IUnloadableView LegacyContentHost { get; }

        public IView TreeView => treeView.View;

        /// <summary>
        /// Written from its fields and callers (the constructor is held nowhere): the tree reports its
        /// selection here, the legacy host shows the VO top window the starter builds and disposes.
        /// </summary>
        public FunctionProgramViewModel(Mediator scope, IProject project, UiThreadMarshaller threadMarshaller, FunctionProgramTreeViewModel treeView)
        {
            this.scope = scope;
            this.project = project;
            this.threadMarshaller = threadMarshaller;
            this.treeView = treeView;
            // Owner is set before Setup and ReloadData so that the selection callbacks queued by
            // the tree have a target.
            treeView.Owner = this;
            treeView.Setup();
            treeView.ReloadData();
            startWindow = new StartFunctionProgramTopWindow();
            // The host receives the starter's Start method and this class's dispose routine as
            // callbacks.
            LegacyContentHost = new Desktop.Common.Dialogs.Legacy.LegacyContentHostView(new Desktop.Common.Dialogs.Legacy.ControlHost(startWindow.Start, DisposeStartWindow));
        }

        public void OnProjectSelectionChanged(ProjectEntity projectEntity)
        {
            // Selections that arrive before the top window has been created are dropped.
            if (startWindow.FunctionProgramTopWindow == null)
                return;

            // The whole project is shown as a top item with id 0. ProjectBase.CurrentInstance must
            // be a Torvoza Project, or this cast throws.
            var item = new RoomLevelTopItem(0, project.Name, (Torvoza.Galtenix.Classes.Project)ProjectBase.CurrentInstance);
            startWindow.FunctionProgramTopWindow?.Load(item, false);
        }

        public void OnRoomLevelSelectionChanged(RoomLevel roomLevel)
        {
            // A level with no parent is passed to the legacy type with parent id 0.
            Torvoza.Galtenix.Classes.RoomLevel roomLevelDb = new Torvoza.Galtenix.Classes.RoomLevel(roomLevel.Id, roomLevel.Name, (Torvoza.Galtenix.Classes.Project)project, roomLevel.Number, roomLevel.ParentId ?? 0);
            roomLevelDb.Load(null);
            startWindow.FunctionProgramTopWindow?.Load(roomLevelDb, false);
        }

        private void DisposeStartWindow()
        {
            // Disposal is marshalled at SystemIdle priority, so it runs after other pending
            // dispatcher work.
            threadMarshaller.MarshallMethod(() =>
            {
                startWindow.Dispose();
            }, DispatcherPriority.SystemIdle);
        }
    }
}
