/*
 * Presents one Revit model instance that has no galteNix counterpart as a row in an occurrence
 * list. The constructor stores the wrapped instance, whose label and unique id supply the row's
 * model label and external id, while the galteNix column always reads "Not linked". The context
 * menu is rebuilt on every read from the assigned callbacks and two enable flags. Assigning a
 * callback raises no change notification, so callbacks should be set before the menu is first
 * shown.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.MVVM;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class OccurrenceRowModelInstanceViewModel : OccurrenceRowViewModel
    {
        /// <summary>
        /// Write-only hooks set by the owner; each non-null hook adds its menu entry, and the
        /// handler receives this row.
        /// </summary>
        public System.Action<OccurrenceRowModelInstanceViewModel> OnLinkButtonPressed { private get; set; }
        public System.Action<OccurrenceRowModelInstanceViewModel> OnDeleteButtonPressed { private get; set; }
        public System.Action<OccurrenceRowModelInstanceViewModel> OnAddToGaltenixButtonPressed { private get; set; }

        private DelegateCommand onItemSelectedCommand = null;

        private bool isLinkEnabled = false;
        public bool IsLinkEnabled
        {
            get { return isLinkEnabled; }
            set
            {
                isLinkEnabled = value;
                // Raises a change for ContextMenuItems, not for IsLinkEnabled, because the menu
                // list is computed from this flag and the view must re-read it.
                OnPropertyChanged("ContextMenuItems");
            }
        }

        private bool isAddToGaltenixEnabled = false;
        public bool IsAddToGaltenixEnabled
        {
            get { return isAddToGaltenixEnabled; }
            set 
            {
                isAddToGaltenixEnabled = value;
                OnPropertyChanged("ContextMenuItems");
            }
        }
        
        public override IList<ContextMenuItemViewModel> ContextMenuItems
	    {
            get
            {
                // A fresh list on each read, in fixed order Link, Select, Delete from Model, Add
                // to galteNix. For example, IsLinkEnabled true with OnLinkButtonPressed null
                // yields no Link entry.
                List<ContextMenuItemViewModel> contextMenuItems = new List<ContextMenuItemViewModel>();

                if (IsLinkEnabled && OnLinkButtonPressed != null)
                {
                    contextMenuItems.Add(new ContextMenuItemViewModel("Link", new DelegateCommand((object o) =>
                    {
                        OnLinkButtonPressed(this);
                    })));
                }

                if (this.OnInstancesToBeSelected != null)
                {
                    contextMenuItems.Add(new ContextMenuItemViewModel("Select", new RevitDelegateCommand((object o) =>
                    {
                        // Passes a one-element array holding only this instance's unique id.
                        this.OnInstancesToBeSelected(new string[] { this.DataModel.UniqueId });
                    })));
                }

                // Unlike Link and Add to galteNix, this entry has no enable flag and appears
                // whenever the callback is set.
                if (OnDeleteButtonPressed != null)
                {
                    contextMenuItems.Add(new ContextMenuItemViewModel("Delete from Model", new RevitDelegateCommand((object o) =>
                    {
                        OnDeleteButtonPressed(this);
                    })));
                }

                if (IsAddToGaltenixEnabled && OnAddToGaltenixButtonPressed != null)
                {
                    contextMenuItems.Add(new ContextMenuItemViewModel("Add to galteNix", new RevitDelegateCommand((object o) =>
                    {
                        OnAddToGaltenixButtonPressed(this);
                    })));
                }

                return contextMenuItems;
            }
	    }

        public OccurrenceRowModelInstanceViewModel(RevitExternalInstanceWrapper dataModel)
        {
            this.DataModel = dataModel;
        }

        public override string GaltenixLabel
        {
            get
            {
                return "Not linked";
            }
        }

        public override string ModelLabel
        {
            get
            {
                return this.DataModel.Label;
            }
        }

        public override DelegateCommand OnItemSelectedCommand
        {
            get
            {
                // Created lazily on first read and then cached. Executing it does nothing, so
                // selecting the row triggers no action.
                return this.onItemSelectedCommand ?? (this.onItemSelectedCommand = new DelegateCommand((object o) => { }));
            }
        }

        public string ExternalInstanceId
        {
            get
            {
                return this.DataModel.UniqueId;
            }
        }

        protected RevitExternalInstanceWrapper DataModel { get; set; }
       
        public bool Delete(IRevitCommandData data)
        {
            // Forwards the wrapped instance to DeleteExternalItem and returns that method's result
            // unchanged.
            return this.DeleteExternalItem(data, this.DataModel);
        }
    }
}
