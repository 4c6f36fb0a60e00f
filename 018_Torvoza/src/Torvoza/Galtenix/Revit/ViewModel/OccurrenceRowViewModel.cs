/*
 * Abstract base for one row of an equipment list: subclasses supply the labels, context menu items
 * and the external instances the row stands for. Selecting the row always runs the OnItemSelected
 * hook. It then passes the instances' UniqueIds to the selection callback, but only if the
 * callback is set, the row is enabled, it has instances and the registry setting allows it.
 * Subclasses also get a helper that deletes an instance's element from the Revit document and
 * reports whether it is gone.
 */
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.Revit.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using Registry = Torvoza.Galtenix.Classes.Registry.Registry;

namespace Torvoza.Galtenix.Revit.ViewModel {
    public abstract class OccurrenceRowViewModel : ViewModelBase, IEquipmentListItem {


        private bool isEnabled = true;
        private RevitDelegateCommand onItemSelectedCommand;

        public abstract IEnumerable<ContextMenuItemViewModel> ContextMenuItems { get; }

        public abstract string GaltenixLabel { get; }

        public abstract string ModelLabel { get; }

        /// <summary>
        /// Callback to trigger equipment selection event in model.
        /// </summary>
        public Action<IEnumerable<string>> OnInstancesToBeSelected { protected get; set; }

        protected abstract IEnumerable<RevitExternalInstanceWrapper> InstancesInRow { get; }

        /// <summary>
        /// Callback to disable/enable row within equipment list. 
        /// </summary>
        public bool IsEnabled {
            get => isEnabled;
            set {
                isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        public DelegateCommand OnItemSelectedCommand {
            get {
                // The command is built on first access and cached, so every binding gets the same
                // instance.
                return onItemSelectedCommand ?? (onItemSelectedCommand = new RevitDelegateCommand((o) => {
                    OnItemSelected();
                    // The OnItemSelected hook runs even when the row is disabled or the setting is
                    // off; only the selection in the model is gated by these checks.
                    if(OnInstancesToBeSelected != null && IsEnabled && InstancesInRow.Any() && ShowInstancesInModelOnSelection) {
                        OnInstancesToBeSelected.Invoke(InstancesInRow.Select(x => x.UniqueId));
                    }
                }));
            }
        }

        /// <summary>
        /// This is evaluated on each access rather than stored, so a changed setting applies to the
        /// next selection.
        /// </summary>
        protected bool ShowInstancesInModelOnSelection => Registry.ReadBooleanDefaultTrue(global::Torvoza.Galtenix.Classes.Registry.Registry.Key.ShowInModelOnSelection);


        /// <summary>
        /// Returns true when the element is gone, either because no element has that UniqueId or
        /// because Delete's returned id set includes it. Returns false if Delete throws or does not
        /// report the id.
        /// </summary>
        protected bool DeleteExternalItem(IRevitCommandData data, RevitExternalInstanceWrapper externalItem) {
            var element = data.Document.GetElement(externalItem.UniqueId);
            if(element != null) {
                var id = element.Id;
                System.Collections.Generic.ICollection<Autodesk.Revit.DB.ElementId> deletables;
                try {
                    deletables = data.Document.Delete(id);
                } catch(Exception) {

                    return false;
                }


                if(deletables != null && deletables.Contains(id)) {
                    return true;
                } 
            } else {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Empty hook that subclasses override to react to selection before the model selection is
        /// raised.
        /// </summary>
        protected virtual void OnItemSelected() {

        }
    }
}
