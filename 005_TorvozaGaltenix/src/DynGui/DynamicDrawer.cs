/*
 * State shared by the DynGUI drawers: the style resources, the cache being drawn, and the target
 * control.
 */
using Torvoza.Galtenix.Classes;
using System.Windows;
using System.Windows.Controls;

namespace DynGUI
{
	public abstract class DynamicDrawer
	{
		public ResourceDictionary Resources { get; set; }
		protected WindowCacheObject Cache { get; set; }
		protected ContentControl Window { get; set; }
	}
}
