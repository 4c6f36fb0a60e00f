/*
 * Holds the window cache that a subclass reads, and declares the public step that draws into a
 * content control and returns one DrawerResult.
 */
using Torvoza.Galtenix.Classes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Torvoza.Galtenix.DynGui
{
	public abstract class AbstractDynamicFlagsDrawer
	{
		protected AbstractDynamicFlagsDrawer(WindowCache cache)
		{
			Cache = cache;
		}

		protected WindowCache Cache { get; set; }
		public abstract DrawerResult Draw(ContentControl window);
	}
}
