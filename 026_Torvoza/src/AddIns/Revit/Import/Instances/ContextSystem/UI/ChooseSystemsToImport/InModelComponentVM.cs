/*
 * View model for one component row whose check box is tied to its system rows. Checking the
 * component resets the systems to their defaults and unchecking it clears them. A change on a
 * system can in turn flip the component's own flag.
 */
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.Syntax;

namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseSystemsToImport {

  public class InModelComponentVM : SystemAggregateVM {
    private readonly InModelComponentDM dataModel;


    public InModelComponentVM(InModelComponentDM dataModel) {
      this.dataModel = dataModel;
    }


    public string LblDescription { get { return dataModel.Data.Description; } }
    public bool IsChecked {
      get { return dataModel.ToBeImported; }
      set {
        // Both flags are computed from the old value before it is stored. Setting the same value
        // again still notifies but does not cascade to the systems.
        var wasUnchecked = !dataModel.ToBeImported && value;
        var wasChecked = dataModel.ToBeImported && !value;
        dataModel.ToBeImported = value;
        Notify(() => IsChecked);

        if (wasUnchecked) {
          LstSystems.ForEach(s => s.SetToDefault());
          SelectionChanged.Fire(this);
        } else if (wasChecked) {
          LstSystems.ForEach(s => s.SetTo(false));
          SelectionChanged.Fire(this);
        }
      }
    }
    public bool IsEnabled { get { return dataModel.CanBeImported; } }


    /// <summary>
    /// Writes the data model directly instead of using IsChecked's setter, so the systems are not
    /// reset again. Unchecking the last checked system clears the component, and checking a system
    /// sets it.
    /// </summary>
    protected sealed override void OnSystemStatusChanged(InModelSystemVM system) {
      if (IsChecked && false == LstSystems.Any(s => s.IsChecked)) {
        dataModel.ToBeImported = false;
        Notify(() => IsChecked);
      } else if (!IsChecked && system.IsChecked) {
        dataModel.ToBeImported = true;
        Notify(() => IsChecked);
      }
      base.OnSystemStatusChanged(system);
    }
  }
}
