using System;
using System.Windows;
using System.Windows.Controls;
using Frontend.Infrastructure.Commands;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.View;

namespace Torvoza.Galtenix.ViewModel
{
    /// <summary>
    /// The model server log-in (held nowhere; written from its callers, the project window's IfcLogin,
    /// also the fallback of OpenIfcFile, and 062's ConnectToModelCommand): connects the project to the
    /// server with the project's EDM_Server_* preferences as the user corrects them, opens the chosen
    /// workspace and model with the last used IFC configuration (else BASIC), as OpenIfcFile does for
    /// a local model, stores the preferences and closes.
    /// </summary>
    public class EDMConnectionViewModel : Torvoza.MVVM.ViewModelBase
    {
        private readonly Project project;

        public EDMConnectionViewModel(EDMConnectionView view, Project project)
        {
            this.project = project;
            View = view;
            Parameters = new EDMModelServerConnectionParameters(project);
            ConnectCommand = new DelegateCommand(Connect);
            CancelCommand = new DelegateCommand(o => Close());
            view.DataContext = this;
        }

        public EDMConnectionView View { get; }

        public EDMModelServerConnectionParameters Parameters { get; }

        public DelegateCommand ConnectCommand { get; }

        public DelegateCommand CancelCommand { get; }

        private void Connect(object passwordBox)
        {
            Parameters.Password = ((PasswordBox)passwordBox).Password;
            try
            {
                EDMConnectionManager manager = EDMConnectionManager.CreateWithNewConnection(project);
                if (!manager.InitializeTCPConnection(Parameters) || !manager.SetModel(Parameters.SelectWorkSpace, Parameters.SelectModel))
                {
                    return;
                }
                string cConfigurationName = project.ReadRegistryProjectPreference("IfcLastUsedConfiguration");
                Vo.Library.IfcConfiguration oConfiguration = string.IsNullOrEmpty(cConfigurationName) ? null : Vo.Library.IfcConfiguration.GetConfiguration(project.Connection, cConfigurationName);
                manager.SetProjectConnection(oConfiguration ?? Vo.Library.IfcConfiguration.GetConfiguration(project.Connection, "BASIC"));
                Parameters.SavePreferences(project);
                DialogResult = true;
                Close();
            }
            catch (ApplicationException e)
            {
                MessageBox.Show(e.Message, Languages.Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
