/*
 * Backs a dialog where one import configuration is picked for an IFC model. The constructor copies
 * the import view model's configurations into an observable collection and preselects the current
 * one. It also builds comma-separated summaries of the model's IfcProject long names and
 * IfcApplication full names. OK is enabled only while a configuration is selected, and it reports
 * the choice to the import view model before closing; Cancel closes without reporting.
 */
using Torvoza.Galtenix.Midafen.IfcImport.Model;
using Torvoza.MVVM;
using Frontend.Infrastructure.Commands;
using Torvoza.Edm.IfcClasses;

using System.Collections.ObjectModel;
using System.Text;

namespace Torvoza.Galtenix.Midafen.IfcImport.ViewModel
{
    public class SelectImportConfigurationViewModel : Torvoza.MVVM.ViewModelBase
    {
        MidafenImportViewModel importVM;
        TdbImportConfiguration selectedImportConfiguration;

        public SelectImportConfigurationViewModel(MidafenImportViewModel importVM, TdbImportConfiguration currentImportConfiguration)
        {
            this.importVM = importVM;
            // The ObservableCollection constructor copies the items, so later changes to
            // importVM.Configurations do not appear here.
            ImportConfigurations = new ObservableCollection<TdbImportConfiguration>(this.importVM.Configurations);
            selectedImportConfiguration = currentImportConfiguration;

            var objectStore = this.importVM.ObjectStore;
            var ifcProjects = objectStore.GetAll<IfcProject>();
            // With no projects found, ProjectName stays null.
            if (ifcProjects != null && ifcProjects.Count > 0)
            {
                var sb = new StringBuilder();
                for (int i = 0; i < ifcProjects.Count; i++)
                {
                    // A project without a LongName still gets its separator. For two projects
                    // where only the second has a long name "B", the result is ", B".
                    if (i > 0)
                        sb.Append(", ");
                    if (ifcProjects[i].LongName != null)
                        sb.Append(ifcProjects[i].LongName.ToString());
                }
                ProjectName = sb.ToString();
            }

            var applications = objectStore.GetAll<IfcApplication>();
            if (applications != null && applications.Count > 0)
            {
                var sb = new StringBuilder();
                for (int i = 0; i < applications.Count; i++)
                {
                    if (i > 0)
                        sb.Append(", ");
                    // A null ApplicationFullName leaves an empty slot between separators, just as
                    // a missing long name does above.
                    sb.Append(applications[i].ApplicationFullName ?? string.Empty);
                }
                ApplicationName = sb.ToString();
            }

            CancelCommand = new DelegateCommand(Cancel);
            OKCommand = new DelegateCommand(OK, CanOK);
        }

        public string ApplicationName { get; private set; }

        public ObservableCollection<TdbImportConfiguration> ImportConfigurations { get; private set; }

        public TdbImportConfiguration SelectedImportConfiguration
        {
            get
            {
                return selectedImportConfiguration;
            }
            set
            {
                selectedImportConfiguration = value;
                // The setter raises no property change for itself. It only re-evaluates CanOK, so
                // the OK command follows the selection.
                OKCommand.RaiseCanExecuteChanged();
            }
        }

        public string ProjectName { get; private set; }

        public DelegateCommand CancelCommand { get; private set; }

        public DelegateCommand OKCommand { get; private set; }

        private void Cancel(object param)
        {
            Close();
        }

        private bool CanOK(object param)
        {
            return selectedImportConfiguration != null;
        }

        private void OK(object param)
        {
            // The selection is handed over before Close. CanOK keeps the command disabled while it
            // is null.
            importVM.HandleImportConfigurationSelected(selectedImportConfiguration);
            Close();
        }
    }
}
