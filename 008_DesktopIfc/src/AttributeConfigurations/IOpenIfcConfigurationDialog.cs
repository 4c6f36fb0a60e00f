namespace Desktop.Ifc.AttributeConfigurations
{
    using Integration.Ifc.Configuration;

    /// <summary>
    /// The Open Ifc configuration dialog interface.
    /// </summary>
    public interface IOpenIfcConfigurationDialog
    {
        /// <summary>
        /// Open Ifc configuration.
        /// </summary>
        /// <param name="configurationType">
        /// The configuration type.
        /// </param>
        void OpenIfcConfiguration(IfcConfigurationType configurationType);
    }
}
