/*
 * Binds the shared IfcConfigurationManager load-and-select logic to the occurrence builder and the
 * occurrence attribute manager factory, adding no behaviour of its own.
 */
using System;
using Integration.Concepts.Configurations;
using Integration.Ifc.Occurrences;

namespace Galtenix.Client.Bim
{
	public class OccurrenceIfcConfigurationManager : IfcConfigurationManager, IOccurrenceIfcConfigurationManager
	{
		public OccurrenceIfcConfigurationManager(OccurrenceAttributeConfigurationBuilder configurationBuilder, Func<IfcExternalOccurrenceAttributeManager> getExternalAttributeManager) 
			: base(configurationBuilder, getExternalAttributeManager)
		{
		}
	}
}
