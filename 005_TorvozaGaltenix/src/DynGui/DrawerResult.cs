/*
 * Carries what a drawing pass produced: the root content element, the per-flag results, the GUI
 * elements, and a FlagDrawn event. The constructor gives the root a fresh resource dictionary
 * whose first merged dictionary is the default theme. SetTheme swaps that first slot, so both
 * depend on the theme staying at index 0.
 */
using Torvoza.Galtenix.DynGui.GuiElements;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.DynGui
{
	public class DrawerResult
	{
		public DrawerResult(FrameworkElement contentElement)
		{
			FlagResults = new List<FlagDrawerResult>();
			ContentElement = contentElement;
			var dictionary = new ResourceDictionary();

			dictionary.MergedDictionaries.Add(
				new ResourceDictionary()
				{
					Source = new Uri(@"pack://application:,,,/CsProjectLibrary;component/DynGui/Themes/Default.xaml", UriKind.Absolute)
				});

			ContentElement.Resources = dictionary;
		}

		public event FlagDrawnEventHandler FlagDrawn;

		public List<GuiElement> GuiElements { get; internal set;}
		public List<FlagDrawerResult> FlagResults { get; internal set;} 
		public FrameworkElement ContentElement { get; private set;}

		public virtual void OnFlagDrawn(FlagDrawnEventArgs e)
		{
			// Reading the event into a local means a handler removed between the check and the
			// call cannot cause a null invocation.
			var handler = FlagDrawn;
			if (handler != null) handler(this, e);
		}
		
		public void SetTheme(string name)
		{
			var path = string.Format("pack://application:,,,/CsProjectLibrary;component/DynGui/Themes/{0}.xaml", name);
			var resx = new ResourceDictionary { Source = new Uri(path) };
			// The theme is expected at slot 0; if the merged list is empty, RemoveAt throws.
			ContentElement.Resources.MergedDictionaries.RemoveAt(0);
			ContentElement.Resources.MergedDictionaries.Insert(0, resx);
		}
	}
}
