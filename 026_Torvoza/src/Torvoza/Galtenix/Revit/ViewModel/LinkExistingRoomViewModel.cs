/*
 * A room-linking window that stays open while the user works in Revit queues all its model work
 * through GaltenixRevitPlugin and runs it later with a UIApplication. A recurring task registered
 * in the constructor rereads the Revit selection and passes the first SpatialElement to
 * SetCurrentSelectedRevitRoom. Linking and unlinking run as one-time tasks inside a transaction,
 * then refresh the list from the same document. Closing the window dequeues the recurring task,
 * cancels one-time tasks queued with this instance as owner and detaches from the project-close
 * event, which itself closes the window.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Languages;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Languages.Language;
    public class LinkExistingRoomViewModel : RevitLinkRoomViewModelBase
    {
        /// <summary>
        /// Kept so that exactly the delegate queued in the constructor is the one dequeued in
        /// HandleWindowClosing.
        /// </summary>
        private readonly Action<UIApplication> updater;

        public LinkExistingRoomViewModel(Mediator scope, 
            IRevitCommandData data, IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<Room>> roomColumnBuilderFactory, 
            IInjectionFactory<Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<RoomTemplate>> roomTemplateColumnBuilderFactory, 
            SpatialElement room)
            : base(scope, roomColumnBuilderFactory, roomTemplateColumnBuilderFactory)
        {
            // Removed again in HandleWindowClosing; while subscribed, the plugin holds a reference
            // to this view model and closes it when the project closes.
            GaltenixRevitPlugin.Plugin.CloseProject += PluginOnCloseProject;

            // The room handed in by the caller is shown at once; the recurring updater later
            // replaces it with whatever is selected.
            SetCurrentSelectedRevitRoom(data, room);
            // Assigned before EnqueueTask below, so the queued delegate is the stored one.
            updater = UpdateSelectedRoom;

            SelectAttributeConfigurationCommand = new DelegateCommand(a =>
            {
                // The command only queues work; the configuration is selected when the task runs,
                // against the document active at that moment rather than the one passed to the
                // constructor.
                GaltenixRevitPlugin.EnqueueOneTimeTask(o => SelectAttributeConfiguration(new RevitIdlingCommandData(o.ActiveUIDocument.Document)), this);
            });

            // Queued as a repeating task, unlike EnqueueOneTimeTask, so the shown room keeps
            // following the selection until the window closes.
            GaltenixRevitPlugin.EnqueueTask(updater, this);
        }

        private void PluginOnCloseProject(object sender, EventArgs eventArgs)
        {
            Close();
        }

        protected override void LinkRoom(bool newGaltenixItem)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(o =>
            {
                var dataDoc = o.ActiveUIDocument.Document;
                var data = new RevitIdlingCommandData(dataDoc);

                var t = RevitUtils.InitializeTransaction(dataDoc, Language.GetLang("LANG_LINKING_ROOM_TO_GALTENIX"));
                t.Start();

                // Change tracking is suppressed while the link writes to the model, and re-enabled
                // after the commit, or after the rollback when the link or the commit throws.
                GaltenixRevitPlugin.Plugin.TrackChangesSuppressed = true;
                // The preprocessor is attached before any change is made, so failures raised when
                // CommitWithChecks commits go through DuplicateNumerWarningSwallower.
                var failureOptions = t.GetFailureHandlingOptions();
                failureOptions.SetFailuresPreprocessor(new DuplicateNumerWarningSwallower());
                t.SetFailureHandlingOptions(failureOptions);

                try
                {
                    // Passes false as the first flag, where LinkNewRoomViewModel passes true; the
                    // caller's newGaltenixItem is forwarded unchanged.
                    LinkRoom(false, newGaltenixItem, data);

                    RevitUtils.CommitWithChecks(t, data.Document);
                }
                finally
                {
                    // Disposing a transaction that is still started rolls it back.
                    t.Dispose();
                    GaltenixRevitPlugin.Plugin.TrackChangesSuppressed = false;
                }
                
                // Reached only when linking and committing succeeded; an exception leaves through
                // the finally block and skips the refresh.
                RefreshCurrentList(data);

            }, this, Language.GetLang("LANG_LINKING_PLEASE_WAIT"));
        }

        /// <summary>
        /// The property notifications are raised inside the task, after the refresh, so bindings
        /// reread AttributeConfigurationName and SelectedTab from the refreshed state.
        /// </summary>
        protected override void RefreshCurrentList()
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(o =>
            {
                var data = new RevitIdlingCommandData(o.ActiveUIDocument.Document);
                RefreshCurrentList(data);
                OnPropertyChanged("AttributeConfigurationName");
                OnPropertyChanged("SelectedTab");
            }, this);
        }

        protected override void UnlinkRoom(object param)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(o =>
            {
                var dataDoc = o.ActiveUIDocument.Document;
                var data = new RevitIdlingCommandData(dataDoc);

                // Unlike LinkRoom, this path sets no failure preprocessor and leaves change
                // tracking as it is.
                var t = RevitUtils.InitializeTransaction(dataDoc, Language.GetLang("LANG_UNLINKING_ROOM_FROM_GALTENIX"));
                t.Start();
                UnlinkRoom(data);
                RevitUtils.CommitWithChecks(t, data.Document);

                RefreshCurrentList(data);
            }, this, Language.GetLang("LANG_UNLINKING_PLEASE_WAIT"));
        }

        protected override void HandleWindowClosing(object param)
        {
            base.HandleWindowClosing(param);

            // Runs after the base closing logic; tasks are matched by the stored delegate and by
            // this instance as owner.
            GaltenixRevitPlugin.DequeueTask(updater);
            GaltenixRevitPlugin.CancelAllOneTimeTasks(this);
            GaltenixRevitPlugin.Plugin.CloseProject -= PluginOnCloseProject;
        }

        /// <summary>
        /// Called over and over by the queued updater. With no active document the selection is
        /// cleared with nulls. Otherwise the first SpatialElement among the selected objects is
        /// taken; selecting a wall and a room gives the room, and selecting only a wall gives a
        /// null room with valid document data.
        /// </summary>
        public void UpdateSelectedRoom(UIApplication app)
        {
            if (app.ActiveUIDocument == null)
            {
                SetCurrentSelectedRevitRoom(null, null);
                return;
            }

            var selection = app.ActiveUIDocument.GetSelectedObjects().OfType<SpatialElement>().FirstOrDefault();
            var doc = app.ActiveUIDocument.Document;
            var data = new RevitIdlingCommandData(doc);

            SetCurrentSelectedRevitRoom(data, selection);
        }
    }
}
