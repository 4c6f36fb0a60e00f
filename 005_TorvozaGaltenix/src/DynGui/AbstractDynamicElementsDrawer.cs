/*
 * Holds the group cache that a subclass reads, and declares the step that fills a grid and returns
 * one result per element drawn.
 */
using Torvoza.Galtenix.Classes;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Torvoza.Galtenix.DynGui
{
	public abstract class AbstractDynamicElementsDrawer
	{
		protected AbstractDynamicElementsDrawer(GroupCache cache)
		{
			Cache = cache;
		}

		protected GroupCache Cache { get; set; }
		internal abstract List<ElementDrawerResult> Draw(Grid grid);
	}
}
