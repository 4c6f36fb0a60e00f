/*
 * Holds one attribute configuration for editing. Its flags and name are read from or written to
 * the configuration object passed in, and saving goes through the injected persister. Because the
 * Name setter writes straight into Configuration, edits change that shared object before any save
 * happens.
 */
using Frontend.WPF.ViewModel;
using Integration.Concepts.Configurations;

namespace Torvoza.Galtenix.ViewModel {

    public class AttributeConfigurationViewModel : ViewModelBase {

        private readonly IAttributeConfigurationPersister configurationPersister;

        public AttributeConfigurationViewModel(
            IAttributeConfigurationPersister configurationPersister,
            AttributeConfiguration configuration)
        {
            this.configurationPersister = configurationPersister;
            this.Configuration = configuration;
        }

        public AttributeConfiguration Configuration { get; private set; }

        /// <summary>
        /// Validation messages are read from the configuration on each get, so they reflect its
        /// current state.
        /// </summary>
        public string ValidateErrorMsgs => Configuration.ValidateErrorMsgs;

        public bool IsReadOnly => Configuration.IsReadOnly;

        public bool IsDefault => Configuration.IsDefault;

        public bool IsAvailableToUsers => Configuration.AvailableToUsers;

        public string Name
        {
            get => Configuration.Name;
            set => Configuration.Name = value;
        }

        public bool SaveConfiguration()
        {
            // The persister's result is passed back unchanged. Nothing in this class changes when
            // the save fails.
            return configurationPersister.Save(Configuration);
        }
    }
}
