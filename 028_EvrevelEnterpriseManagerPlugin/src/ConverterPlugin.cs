using System;
using Evrevel.Enterprise.Manager.Common;
namespace Evrevel.Enterprise.Manager.Plugin
{
	/// <summary>
	/// This attribute is used on types that implement the ConverterPlugin interface.
	/// If this attribute is set on a type, the application framework searches for it.
	/// </summary>
	public sealed class ConverterPluginAttribute : System.Attribute
	{
	}

	/// <summary>
	/// The plugin interface.
	/// </summary>
	public interface ConverterPlugin
	{
		// Returns all supported filetypes for this converter.
		string[] GetFileTypes();
        /// <summary>
        /// Reported for the first registered plugin as the registry's initial zone type.
        /// </summary>
        ZoneType GetZoneType();
		/// <summary>
		/// Used for lookup by name, so names should be unique across plugins.
		/// </summary>
		string GetPluginName();
        // Executes the conversion of the item.
        void Convert(InputData item, Area area, Project project, Database db, PluginRegistry pluginRegistry);
	}
}
