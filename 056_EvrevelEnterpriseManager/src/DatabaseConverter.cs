/*
 * Turns a database source into EDMI-typed input data and picks the converter plugin for that data.
 * CreateInputData fills the project's EDMI settings from the source's configuration.
 * GetPluginFromConverter then maps the input type to a plugin by name.
 */
namespace Evrevel.Enterprise.Manager
{
    // Goal : convert directly from EDMI to geometry.
    internal class DatabaseConverter : Converter
    {
        #region constructor

        internal DatabaseConverter(DatabaseSource source, Target target) : base(source, target)
        {
        }

        #endregion
        #region public methods
        internal override Common.InputData CreateInputData()
        {
            // Create the input data
            Common.InputData inputData = new Common.InputData(this.Source.Path, Common.InputDataType.Edmi);
            
            // Set the database part.
            EdmiDatabaseConfiguration configuration = (EdmiDatabaseConfiguration)((DatabaseSource)this.Source).Configuration;

            // This is retro-compatible with the old converter system.
            this.project.Data.EDMISettings.Path = this.Source.Path;
            // These fields come from the source's configuration, which is cast to
            // EdmiDatabaseConfiguration; a source holding another configuration type makes the
            // cast throw InvalidCastException before any setting is written.
            this.project.Data.EDMISettings.Username = configuration.Username;
            this.project.Data.EDMISettings.Password = configuration.Password;
            this.project.Data.EDMISettings.DatabaseName = configuration.DatabaseName;
            this.project.Data.EDMISettings.DatabaseRepository = configuration.DatabaseRepository;
            this.project.Data.EDMISettings.DatabaseModel = configuration.DatabaseModel;
            this.project.Data.EDMISettings.DatabaseIsOpen = configuration.DatabaseIsOpen;
            this.project.Data.EDMISettings.DatabaseModelId = configuration.ModelId;
            this.project.Data.EDMISettings.DatabaseRepId = configuration.RepositoryId;
            this.project.Data.EDMISettings.DatabaseCollectionId = configuration.CollectionId;

            // The returned object carries only the path and the Edmi type; the connection details
            // reach the converter through the project settings set above.
            return inputData;
        }

        internal override Plugin.ConverterPlugin GetPluginFromConverter(Common.InputData inputData)
        {
            // Get the format
            Common.InputDataType type = inputData.Type;

            switch (type)
            {
                case Common.InputDataType.Edmi:
                    // IFC
                    // The underlaying API needs an IFC file.
                    return this.pluginRegistry.GetPluginByName("IFC");
                default:
                    // Any type other than Edmi gets no plugin here and yields null.
                    return null;
            }
        }
        #endregion
    }
}
