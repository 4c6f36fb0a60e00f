using Integration.Concepts.Model;
namespace Torvoza.Galtenix.Addins.OccurrenceSync.Model
{
	public abstract class ExternalItemWrapper
	{
		protected ExternalItemWrapper(IExternalItem externalItem)
		{
			// The label is read once at construction, so later label changes on the item are not
			// seen.
			Label = ((IReadOnlyExternalItem)externalItem).Label;
		}

		public string Label { get; private set; }
	}
}
