/*
 * Menu item model for one article IFC configuration, or a separator entry when built with no
 * arguments. The menu provider creates one per configuration and subscribes to
 * ConfigurationSelectedChanged. The bound Command then fires that event with the wrapped
 * configuration and the current IsChecked value.
 */
using System.Windows.Input;
using Frontend.Infrastructure.Commands;
using Infrastructure.Notification;
using Integration.Concepts.ExternalDataSources.Articles;

namespace Desktop.Ifc.AttributeConfigurations
{
    public class ArticleIfcConfigurationViewModel
    {
        private readonly IHaveArticleConfiguration configuration;

        /// <summary>
        /// Separator form: no configuration, Header, Command or event is created, so nothing may
        /// subscribe to or fire its event.
        /// </summary>
        public ArticleIfcConfigurationViewModel()
        {
            IsChecked = false;
            IsSeparator = true;
        }

        public ArticleIfcConfigurationViewModel(IHaveArticleConfiguration configuration, bool selected)
        {
            this.configuration = configuration;
            IsChecked = selected;
            IsSeparator = false;
            Header = this.configuration.Configuration.Name;

            ConfigurationSelectedChanged = new WeakEvent<IHaveArticleConfiguration, bool>();
            Command = new DelegateCommand(OnConfigurationSelectedChanged);
        }

        public bool Enabled => true;

        public bool IsChecked { get; set; }

        public bool IsSeparator { get; }

        public string Header { get; }

        public ICommand Command { get; }
        public WeakEvent<IHaveArticleConfiguration, bool> ConfigurationSelectedChanged { get; set; }

        private void OnConfigurationSelectedChanged()
        {
            // Sends IsChecked as it stands when the command runs; the provider ignores the call
            // when it is false.
            ConfigurationSelectedChanged.Fire(configuration, IsChecked);
        }
    }
}
