/*
 * Group definition for the dynamic GUI. It holds a list of elements and layout settings. One
 * constructor wraps each displayable property definition in a PropertyElement in input order; the
 * other takes ready-made elements.
 */
using System.Collections.Generic;
using Infrastructure.DynGUI;
using Infrastructure.Extensions;
using Infrastructure.Property.Model;

namespace Desktop.Common.Property.Model
{
	public class PropertyGroup : IGroupDefinition
	{
		public PropertyGroup(IEnumerable<IDisplayablePropertyDefinition> displayablePropertyDefinitions)
		{
			var tempList = new List<IElementDefinition>();

			foreach (var def in displayablePropertyDefinitions)
			{
				tempList.Add(new PropertyElement(def));
			}

			// The wrapped elements keep the order of the input definitions.
			GroupElements = tempList;
		}

		public PropertyGroup(IEnumerable<IElementDefinition> elements)
		{
			// AsList turns the input into a list form before it is stored.
			GroupElements = elements.AsList();
		}

		public IEnumerable<IElementDefinition> GroupElements { get; private set; }

		public int ColumnPosition { get; set; }

		public bool IsFramed { get; set; }

		public string Label { get; set; }

		public int RowPosition { get; set; }
	}
}
