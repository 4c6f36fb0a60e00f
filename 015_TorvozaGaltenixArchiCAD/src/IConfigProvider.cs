/*
 * Declares access to the attribute manager and the current attribute configuration.
 */
using Integration.Concepts;

namespace Torvoza.Galtenix.ArchiCAD
{
	public interface IConfigProvider
	{
		IExternalAttributeManager AttributeManager { get; }
		IAttributeConfigurationExtended GetCurrentConfig();
	}
}
