/*
 * An abstract list row that carries an enabled flag with change notification, abstract labels, a
 * context menu and a selection command, plus a helper that deletes the Revit instance behind an
 * external item. OnInstancesToBeSelected can be assigned from outside, but only subclasses can
 * read it.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.MVVM;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public abstract class OccurrenceRowViewModel : ViewModelBase, IEquipmentListItem
    {
        #region == Members ==

        private bool isEnabled = true;

        #endregion

        #region == Constructors ==
        
        protected OccurrenceRowViewModel()
        {
        }

        #endregion
        
        #region == Properties ==

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        public abstract IList<ContextMenuItemViewModel> ContextMenuItems { get; }
        /// <summary>
        /// Returns true when the element was deleted or no longer exists, since either way nothing
        /// is left to delete. Returns false when Document.Delete throws, which happens for example
        /// outside an open Revit transaction, or when the returned ids lack the element.
        /// </summary>
        protected bool DeleteExternalItem(IRevitCommandData data, RevitExternalInstanceWrapper externalItem)
        {
            FamilyInstance instanceToDelete = (FamilyInstance)data.Document.GetElement((externalItem).UniqueId);
            if (instanceToDelete != null)
            {
                ElementId id = instanceToDelete.Id;

                try
                {
                    ICollection<ElementId> deletedelementids = data.Document.Delete(id);
                    if (deletedelementids != null && deletedelementids.Contains(id))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The setter is public and the getter protected, so outside code supplies the callback and
        /// subclasses invoke it with the unique ids to select.
        /// </summary>
        public Action<IEnumerable<string>> OnInstancesToBeSelected { protected get; set; }
        public abstract string GaltenixLabel { get; }
        public abstract string ModelLabel { get; }
        public abstract DelegateCommand OnItemSelectedCommand { get; }
        
        #endregion
    }
}
