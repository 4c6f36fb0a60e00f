/*
 * Two view models link a Revit spatial element to galteNix. LinkNewRoomViewModel works directly on
 * the command data it was given: it closes its window first, then links or unlinks, and reports
 * the outcome through DialogResult. LinkExistingRoomViewModel never touches the document directly.
 * It queues one-time plugin tasks that build fresh command data from the active document, and it
 * wraps each link or unlink in a transaction. It also registers the updater task that follows the
 * current Revit selection. HandleWindowClosing undoes all of its setup: it dequeues the updater,
 * cancels the tasks owned by this view model and unsubscribes from CloseProject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Torvoza.Galtenix.Classes.Item;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Views;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;
using System.Windows.Controls;
using Torvoza.MVVM;
using Torvoza.Wpf;
using Autodesk.Revit.UI;
using Autodesk.Revit;
using Autodesk.Revit.DB.Architecture;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// A room that is not yet linked to galteNix (create the first link!)
    /// </summary>
    public class LinkNewRoomViewModel : LinkRoomViewModel
    {
        /// <summary>
        /// This is the command data captured at construction. Every link, unlink and refresh call
        /// in this class reuses it.
        /// </summary>
        protected IRevitCommandData data;

        public LinkNewRoomViewModel(IRevitCommandData data, SpatialElement room)
        {
            this.data = data;

            SetCurrentSelectedRevitRoom(data, room);
            SelectAttributeConfigurationCommand = new DelegateCommand(o => SelectAttributeConfiguration(new RevitIdelingCommandData(data.Document)));
            ViewModelCloseCommand = new DelegateCommand(o => Cancel());
        }

        protected override void LinkRoom(bool newGaltenixItem)
        {
            // The window closes before the link is made, and DialogResult is set only once the
            // link has been made.
            Close();

            LinkRoom(true, newGaltenixItem, data);

            DialogResult = true;
        }

        protected override void UnlinkRoom(object o)
        {
            Close();

            UnlinkRoom(data);

            DialogResult = false;
        }

        protected override void RefreshCurrentList()
        {
            RefreshCurrentList(data);
            OnPropertyChanged("AttributeConfigurationName");
            OnPropertyChanged("SelectedTab");
        }


        private void Cancel()
        {
            // DialogResult is false only when no galteNix link exists and a Revit element is set.
            // Every other combination counts as true, including one with a link already in place.
            if (currentLinkedRoom == null && currentRevitElementId != null)
            {
                DialogResult = false;
            }
            else
            {
                DialogResult = true;
            }
            Close();
        }
    }

    /// <summary>
    /// A room that has an existing link to galteNix (alter the link per the user's request!). 
    /// </summary>
    public class LinkExistingRoomViewModel : LinkRoomViewModel
    {
        /// <summary>
        /// This is kept in a field so that the delegate passed to EnqueueTask is the one handed to
        /// DequeueTask when the window closes.
        /// </summary>
        private readonly Action<UIApplication> updater;

        public LinkExistingRoomViewModel(IRevitCommandData data, SpatialElement room)
        {
            // The matching unsubscribe happens in HandleWindowClosing. Closing the project closes
            // this window.
            GaltenixRevitPlugin.Plugin.CloseProject += PluginOnCloseProject;

            SetCurrentSelectedRevitRoom(data, room);

            updater = UpdateSelectedRoom;

            SelectAttributeConfigurationCommand = new DelegateCommand(a =>
            {
                GaltenixRevitPlugin.EnqueueOneTimeTask(o =>
                {
                    // The document is read from the UIApplication when the task runs, not captured
                    // in advance. Passing this as owner lets CancelAllTasks(this) drop the task.
                    SelectAttributeConfiguration(new RevitIdelingCommandData(o.ActiveUIDocument.Document));
                }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
            });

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
                var doc = o.ActiveUIDocument.Document;
                var newdata = new RevitIdelingCommandData(doc);

                var t = RevitUtils.InitializeTransaction(doc, "Link room to galteNix");
                t.Start();

                var fail = t.GetFailureHandlingOptions();
                // The preprocessor is set before LinkRoom and the commit, so failures raised while
                // committing go through DuplicateNumerWarningSwallower.
                fail.SetFailuresPreprocessor(new DuplicateNumerWarningSwallower());
                t.SetFailureHandlingOptions(fail);

                LinkRoom(false, newGaltenixItem, newdata);

                RevitUtils.CommitWithChecks(t, newdata.Document);
                // The list is refreshed only after the commit, so it shows the committed link.
                RefreshCurrentList(newdata);
            }, this, "Linking, please wait...");
            
        }

        protected override void RefreshCurrentList()
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(o =>
                {
                    var data = new RevitIdelingCommandData(o.ActiveUIDocument.Document);
                    RefreshCurrentList(data);
                    OnPropertyChanged("AttributeConfigurationName");
                    OnPropertyChanged("SelectedTab");

                }, this, "Waiting for Revit...\nMove the mouse or select something if this hangs");
        }

        protected override void UnlinkRoom(object param)
        {
            GaltenixRevitPlugin.EnqueueOneTimeTask(o =>
                {
                    var doc = o.ActiveUIDocument.Document;
                    var data = new RevitIdelingCommandData(doc);

                    var t = RevitUtils.InitializeTransaction(doc, "Unlink room from galteNix");
                    // Unlike linking, this transaction keeps Revit's default failure handling.
                    t.Start();

                    UnlinkRoom(data);

                    RevitUtils.CommitWithChecks(t, data.Document);
                    RefreshCurrentList(data);

                }, this, "Unlinking, please wait..");
        }

        protected override void HandleWindowClosing(object param)
        {
            base.HandleWindowClosing(param);

            GaltenixRevitPlugin.DequeueTask(updater);
            GaltenixRevitPlugin.CancelAllTasks(this);
            GaltenixRevitPlugin.Plugin.CloseProject -= PluginOnCloseProject;
        }

        public void UpdateSelectedRoom(UIApplication app)
        {
            // With no active document, the selection is cleared by passing null data and a null
            // room.
            if (app.ActiveUIDocument == null)
            {
                SetCurrentSelectedRevitRoom(null, null);
                return;
            }

            // Only the first selected spatial element is used. If none is selected, the room is
            // set to null.
            var selectedElement = app.ActiveUIDocument.Selection.Elements.OfType<SpatialElement>().FirstOrDefault();
            var doc = app.ActiveUIDocument.Document;
            var data = new RevitIdelingCommandData(doc);
            SetCurrentSelectedRevitRoom(data, selectedElement);
        }
    }

}
