/*
 * Base for a row that groups system rows. AddSystem subscribes to each system's StatusChanged
 * before adding it, and by default every system change is passed on as this group's
 * SelectionChanged.
 */
using System.Collections.ObjectModel;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;

namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseSystemsToImport {
  public abstract class SystemAggregateVM : ViewModelBase {

    public WeakEvent<SystemAggregateVM> SelectionChanged = new WeakEvent<SystemAggregateVM>();


    protected SystemAggregateVM() {
      LstSystems = new ObservableCollection<InModelSystemVM>();
    }


    public ObservableCollection<InModelSystemVM> LstSystems { get; }


    public SystemAggregateVM AddSystem(InModelSystemVM system) {
      system.StatusChanged += OnSystemStatusChanged;
      LstSystems.Add(system);
      return this;
    }


    /// <summary>
    /// Overrides call this base method to keep raising SelectionChanged.
    /// </summary>
    protected virtual void OnSystemStatusChanged(InModelSystemVM system) {
      SelectionChanged.Fire(this);
    }
  }
}
