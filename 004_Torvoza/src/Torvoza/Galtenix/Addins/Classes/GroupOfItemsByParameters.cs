using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torvoza.Galtenix.Classes;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.Classes
{
	public class GroupOfItemsByParameters<TExternalInstance> : IGroupOfInstancesByParameters, IReadOnlyExternalItem
		where TExternalInstance : IReadOnlyExternalItem
	{

		public GroupOfItemsByParameters(IEnumerable<TExternalInstance> instancesInGroup)
		{
			Instances = new List<TExternalInstance>(instancesInGroup);
		}

		/// <summary>
		/// Items count as one group when the comparer finds them equal on the given attributes, and
		/// on the label only if takeLabelIntoAccount is set. With a factory, items are compared
		/// through their wrappers and the groups hold the unwrapped Content.
		/// </summary>
		public static IEnumerable<GroupOfItemsByParameters<TExternalInstance>> ExtractGroups(IEnumerable<TExternalInstance> externalItems, IEnumerable<IExternalAttributeDefinition> attributeCells, IItemWrapperFactory<TExternalInstance> wrapperFactory = null, bool takeLabelIntoAccount = false)
		{
			//make sure the collection of attributes is not going to be evaluated again and again by the grouping below
			IList<IExternalAttributeDefinition> attributesToGroupBy = attributeCells as IList<IExternalAttributeDefinition> ?? attributeCells.ToList();
    
            if (wrapperFactory == null)
            {
                return externalItems.GroupBy(i => i, new ExternalItemEqualityComparer< TExternalInstance>(attributesToGroupBy, takeLabelIntoAccount))
                    .Select(g => new GroupOfItemsByParameters<TExternalInstance>(g));
            }
			return externalItems.Select(item => wrapperFactory.WrapItem(item, attributesToGroupBy))
				.GroupBy(item => item, new ExternalItemEqualityComparer<IItemWrapper<TExternalInstance>>(attributesToGroupBy, takeLabelIntoAccount))
				.Select(g =>
				{
					return new GroupOfItemsByParameters<TExternalInstance>(g.Select(cache => cache.Content));
				});
		}

		protected IList<TExternalInstance> Instances { get; private set; }

		public int Quantity
		{
			get { return Instances.Count(); }
		}

		// Any of our instances would do. Because they are all wrapping to the same external element.
		public string Label { get { return Instances.Select(instance => instance.Label).IgnoreNulls().FirstOrDefault() ?? "(None)"; } }

		/// <summary>
		/// Reads only the first instance, so an empty group throws here and in the two element
		/// methods below.
		/// </summary>
		public List<IExternalAttributeDefinition> MissingAttributes { get { return Instances.First().MissingAttributes; } }

		#region IGroupOfInstancesByParameters implementation

		public object GetElementValue(IExternalAttributeDefinition fromDefinition)
		{
			return Instances.First().GetElementValue(fromDefinition);
		}

		public bool ElementHasParam(IExternalAttributeDefinition externalAttributeDefinition)
		{
			return Instances.First().ElementHasParam(externalAttributeDefinition);
		}

		#endregion
		public string AsString(IDictionary<IExternalAttributeDefinition, int> attributeCells, int countCellSize, int labelCellSize, bool padString = false)
		{
			// An empty group or no attribute cells gives an empty string instead of a line.
			if (Quantity > 0 && attributeCells.Any())
			{
				var groupStringBuilder = new StringBuilder();
				var padding = 0;
				var separator = string.Empty;

				foreach (var parameterCells in attributeCells)
				{
					var parameter = parameterCells.Key;
					var innerCellSize = parameterCells.Value;

					var value = new Torvoza.Galtenix.Addins.OccurrenceSync.Model.ExternalItemParameterWrapper(this, parameter).ToString();
					groupStringBuilder.Append(separator)
						.Append(new string(' ', padding))
						.Append(value);

					// The padding computed for this cell is written before the next value, after
					// the separating space, so trailing space is added only between cells. For
					// example, a cell size of 6 and value "ab" put 1 + 4 spaces before the
					// following value.
					padding = (padString && innerCellSize > value.Length) ? innerCellSize - value.Length : 0;
					separator = " ";
				}

				// A width of 0 leaves the text unpadded. Example: quantity 3, countCellSize 4,
				// label "Pipe", labelCellSize 6 gives "   3 Pipe  : " followed by the cells.
				return string.Format("{0} {1}: {2}", Quantity.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(padString ? countCellSize : 0), Label.PadRight(padString ? labelCellSize : 0), groupStringBuilder);
			}
			return string.Empty;
		}
	}
}
