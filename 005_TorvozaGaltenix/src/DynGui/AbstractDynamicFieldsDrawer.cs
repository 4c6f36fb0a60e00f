/*
 * Holds the group-element cache that a subclass reads, and declares the step that draws its fields
 * into a dock panel and returns per-field results.
 */
using Torvoza.Galtenix.Classes;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Torvoza.Galtenix.DynGui
{
	public abstract class AbstractDynamicFieldsDrawer
	{
		protected AbstractDynamicFieldsDrawer(GroupElementCache cache)
		{
			Cache = cache;
		}

		protected GroupElementCache Cache { get; set; }
		internal abstract IList<FieldDrawerResult> Draw(DockPanel panel);
	}
}
