using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ViewModel;
using Desktop.Common.Registry;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// Represents a generic row in the treeview with occurrences.
    /// </summary>
    public abstract class OccurrenceRowViewModel : ViewModelBase, IEquipmentListItem
    {
        private bool isEnabled = true;
        private RevitDelegateCommand        onItemSelectedCommand;

        /// <summary>
        /// Returns a collection of all context-menu-items that should be shown when the user right clicks on this group.
        /// </summary>
        public abstract IEnumerable<ContextMenuItemViewModel> ContextMenuItems
        {
            get;
        }

        /// <summary>
        /// Returns the text that should be shown on this row in the tree.
        /// <para>This is the value that should be in Galtenix.</para>
        /// </summary>
        public abstract string      GaltenixLabel
        {
            get;
        }

        /// <summary>
        /// Returns the text that should be shown on this row in the tree.
        /// <para>This is the value that should be in the Revit model.</para>
        /// </summary>
        public abstract string      ModelLabel
        {
            get;
        }

        /// <summary>
        /// Returns all the external instances that are contained in this row.
        /// </summary>
        protected abstract IEnumerable<RevitExternalInstanceWrapper>   InstancesInRow
        {
            get;
        }

        /// <summary>
        /// Will be called when the user clicks on this row.
        /// </summary>
        public Action<IEnumerable<string>>  OnInstancesToBeSelected
        {
            protected get;
            set;
        }

        /// <summary>
        /// Is this row selectable?
        /// </summary>
        public bool                         IsEnabled
        {
            get
            {
                return isEnabled;
            }

            set
            {
                isEnabled   = value;

                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        /// <summary>
        /// Called when the user clicks on the tree.
        /// <para>Calls OnItemSelected and shows the instances of this row in the model.</para>
        /// </summary>
        public DelegateCommand              OnItemSelectedCommand
        {
            get
            {
                // The command is created once on first read and reused, so bindings always see the
                // same instance.
                return onItemSelectedCommand ?? (onItemSelectedCommand = new RevitDelegateCommand(o =>
                {
                    // OnItemSelected runs on every click, even when the row is disabled or has no
                    // instances to highlight.
                    this.OnItemSelected();

                    // Highlighting is skipped when nobody subscribed, the row is disabled, the row
                    // is empty, or the registry setting turns it off.
                    if (OnInstancesToBeSelected != null && IsEnabled && InstancesInRow.Any() && ShowInstancesInModelOnSelection)
                    {
                        // Only unique ids are handed over, so the receiver must resolve them
                        // against the current document itself.
                        OnInstancesToBeSelected(InstancesInRow.Select(x => x.UniqueId));                        
                    }

                }));
            }
        }

        /// <summary>
        /// Should the selected instances in this row be shown in the Revit model when this row gets
        /// selected?
        /// </summary>
        protected bool                      ShowInstancesInModelOnSelection
        {
            get
            {
                // Read from the registry on every access, so a changed setting applies to the next
                // click without reloading the row.
                return Registry.ReadBooleanDefaultTrue(Registry.Key.ShowInModelOnSelection);
            }
        }

        /// <summary>
        /// Deletes the given external item in the Revit model.
        /// </summary>
        /// <param name="data">The data object using for this command execution</param>
        /// <param name="externalItem">The item to delete</param>
        /// <returns>Returns true if the deletion was successful.</returns>
        protected bool                      DeleteExternalItem(IRevitCommandData data, RevitExternalInstanceWrapper externalItem)
        {
            // Looked up by unique id rather than element id, so an instance removed from the model
            // yields null here.
            var     room    = data.Document.GetElement(externalItem.UniqueId);

            // If the element is not in the model, there is nothing to delete
            if (room == null)
            {
                // A missing element counts as a successful deletion, which lets callers treat
                // repeated deletes as harmless.
                return true;
            }

            var     id      = room.Id;

            try
            {
                // A non-successful deletion will return an empty ICollection,
                // so the deletion only succeeded if the returned elements contain the id
                var deletedElements = data.Document.Delete(id);

                // Delete can also remove dependent elements; only the presence of the requested id
                // decides success.
                if (deletedElements != null && deletedElements.Contains(id))
                {
                    return true;
                }
            }
            catch (Exception)
            {

            }

            // Any exception thrown by Delete ends up here as false instead of propagating to the
            // caller.
            return false;
        }

        /// <summary>
        /// Reached when an item in this row is selected.
        /// </summary>
        protected virtual void OnItemSelected()
        {

        }
    }
}
