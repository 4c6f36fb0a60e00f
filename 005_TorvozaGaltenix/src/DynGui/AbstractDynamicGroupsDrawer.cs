/*
 * Holds the flag cache that a subclass reads, and declares the step that draws its groups into a
 * content control and returns per-group results.
 */
using Torvoza.Galtenix.Classes;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Torvoza.Galtenix.DynGui
{
	public abstract class AbstractDynamicGroupsDrawer
	{
		protected AbstractDynamicGroupsDrawer(FlagCache cache)
		{
			Cache = cache;
		}

		protected FlagCache Cache { get; set; }
		internal abstract List<GroupDrawerResult> Draw(ContentControl window);
	}
}
