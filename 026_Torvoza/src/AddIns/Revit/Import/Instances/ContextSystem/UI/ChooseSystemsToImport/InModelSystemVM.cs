/*
 * View model for one system row. IsChecked writes through to the data model and fires
 * StatusChanged when the stored flag flips. SetTo and SetToDefault change the flag without firing
 * and only refresh bindings, so a parent can set many rows without being called back.
 */
using Domain;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using System.ComponentModel;

namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseSystemsToImport {
  public class InModelSystemVM : ViewModelBase{
    private readonly InModelSystemDM dataModel;

    public WeakEvent<InModelSystemVM> StatusChanged = new WeakEvent<InModelSystemVM>();

    public InModelSystemVM(InModelSystemDM dataModel){
      this.dataModel = dataModel;
    }


    public string LblDescription { get { return dataModel.Data.Description; } }
    public bool IsChecked {
      get { return IsEnabled && dataModel.ToBeImported; }
      set {
        // The XOR is taken against the stored flag, not IsChecked. A disabled row that stores true
        // therefore counts as unchanged when set to true.
        var changed = dataModel.ToBeImported ^ value;
        dataModel.ToBeImported = value;
        Notify(() => IsChecked);
        if (changed) StatusChanged.Fire(this);
      }
    }
    public bool IsEnabled { get { return dataModel.CanBeImported; } }


    public void SetTo(bool yesOrNo) {
      dataModel.ToBeImported = yesOrNo;
      RefreshView();
    }

    public void SetToDefault() {
      dataModel.ToBeImported = dataModel.ToBeImportedByDefault;
      RefreshView();
    }

    public void RefreshView() {
      Notify(() => LblDescription);
      Notify(() => IsEnabled);
      Notify(() => IsChecked);
    }
  }
}
