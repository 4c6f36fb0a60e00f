using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;

namespace galteNixAddInsShared
{
	/// <summary>
	/// Wraps model items for grouping by attribute values: each value is read from the host once,
	/// when the item is wrapped, and the comparer then reads the cached values.
	/// </summary>
	public class ACExternalItemWrapperFactory<TExternalItem> : IItemWrapperFactory<TExternalItem>
		where TExternalItem : IReadOnlyExternalItem
	{
		public IItemWrapper<TExternalItem> WrapItem(TExternalItem item, IEnumerable<IExternalAttributeDefinition> attributes)
			=> new Wrapper(item, attributes);

		private sealed class Wrapper : IItemWrapper<TExternalItem>
		{
			private readonly Dictionary<IExternalAttributeDefinition, ElementValue> values;

			public Wrapper(TExternalItem item, IEnumerable<IExternalAttributeDefinition> attributes)
			{
				Content = item;
				Label = item.Label;
				values = attributes.Distinct().Where(item.ElementHasParam).ToDictionary(a => a, a => item.GetElementValue(a));
			}

			public TExternalItem Content { get; }

			public string Label { get; }

			/// <summary>
			/// An attribute that wasn't cached is read from the item itself.
			/// </summary>
			public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition)
				=> values.TryGetValue(fromDefinition, out var value) ? value : Content.GetElementValue(fromDefinition);

			public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition, IGetElementValueRequestType getValueAsRequestType)
				=> Content.GetElementValue(fromDefinition, getValueAsRequestType);

			public bool ElementHasParam(IExternalAttributeDefinition externalAttributeDefinition)
				=> values.ContainsKey(externalAttributeDefinition) || Content.ElementHasParam(externalAttributeDefinition);
		}
	}
}
