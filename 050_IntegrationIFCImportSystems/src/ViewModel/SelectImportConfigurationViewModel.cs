/*
 * Backs the dialog for choosing an import configuration. It lists the configurations offered by
 * the import view model, preselects the current one, and shows project and authoring application
 * names read from the loaded IFC object store. OK stays disabled until a configuration is
 * selected; OK hands the choice back to the import view model and closes, and Cancel closes
 * without reporting anything.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Integration.IFCImport.Systems.ImportConfiguration;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;

namespace Integration.IFCImport.Systems.ViewModel
{
    public class SelectImportConfigurationViewModel : ViewModelBase
    {
        private MidafenImportViewModel importVM;
        private TdbImportConfiguration selectedImportConfiguration;

        public SelectImportConfigurationViewModel(MidafenImportViewModel importVM, TdbImportConfiguration currentImportConfiguration)
        {
            this.importVM = importVM;
            // The configurations are copied into a new collection, so adding or removing items
            // here leaves the import view model's list unchanged.
            this.ImportConfigurations = new ObservableCollection<TdbImportConfiguration>(this.importVM.Configurations);
            this.selectedImportConfiguration = currentImportConfiguration;
            var objectStore = this.importVM.ObjectStore;
            var projects = objectStore.GetAll<global::Ifc.Base.IfcClasses.IfcProject>();
            if(projects != null && projects.Count>0)
            {
                var sb = new StringBuilder();
                // Project long names are joined with ", ", and a project without a LongName still
                // gets its separator, so A, missing, B gives "A, , B". With no projects,
                // ProjectName stays null.
                for(int i = 0; i<projects.Count;i++)
                {
                    if (i > 0) sb.Append(", ");
                    if(projects[i].LongName != null)
                    {
                        sb.Append(projects[i].LongName.ToString());
                    }
                }
                this.ProjectName = sb.ToString();
            }

            var applications = objectStore.GetAll<global::Ifc.Base.IfcClasses.IfcApplication>();
            if (applications != null && applications.Count > 0)
            {
                var sb = new StringBuilder();
                for (int i = 0; i < applications.Count; i++)
                {
                    if (i > 0) sb.Append(", ");

                    sb.Append(applications[i].ApplicationFullName);
                }
                this.ApplicationName = sb.ToString();
            }

            CancelCommand = new DelegateCommand(Cancel);
            OKCommand = new DelegateCommand(OK, CanOK);
        }

        public string ApplicationName { get; private set; }

        public ObservableCollection<TdbImportConfiguration> ImportConfigurations { get; private set; }

        public TdbImportConfiguration SelectedImportConfiguration
        {
            get { return selectedImportConfiguration;}
            set 
            { 
                // Raising CanExecuteChanged re-runs CanOK, so the OK button becomes enabled as
                // soon as a configuration is picked and disabled again when the selection is set
                // to null.
                selectedImportConfiguration = value;
                this.OKCommand.RaiseCanExecuteChanged();
            }
        }

        public string ProjectName { get; private set; }

        #region Commands

        public DelegateCommand CancelCommand { get; private set; }

        public DelegateCommand OKCommand { get; private set; }

        private void Cancel(object param)
        {
            this.Close();
        }

        private bool CanOK(object param)
        {
            return this.selectedImportConfiguration != null;
        }

        private void OK(object param)
        {
            this.importVM.HandleImportConfigurationSelected(this.selectedImportConfiguration);
            this.Close();
        }

        #endregion
    }
}
