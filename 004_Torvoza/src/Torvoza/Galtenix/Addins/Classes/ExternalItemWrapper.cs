/*
 * Abstract base that copies an external item's label once, at construction, into a read-only
 * property.
 */
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.Classes
{
	public abstract class ExternalItemWrapper
	{
		protected ExternalItemWrapper(IExternalItem externalItem)
		{
			// Captured once, so later changes to the external item's label are not reflected here.
			Label = externalItem.Label;
		}

		public string Label { get; private set; }
	}
}
