/*
 * Code-behind for the number dialog window: once its input box loads, it gets focus with its text
 * selected, so typing replaces the initial value; the IView members forward to the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using Frontend.WPF.Dialogs;
using Frontend.WPF.View;

namespace SYVARO.Systems.NumberInputDialog
{
	public partial class NumberInputView : DialogWindow, IView
	{
		public NumberInputView ( Window owner ) : base ( owner )
		{
			InitializeComponent ();
			InputBox.Loaded += InputBoxLoaded;
		}

		private void InputBoxLoaded ( object param, RoutedEventArgs args )
		{
			InputBox.Focus ();
			InputBox.SelectAll ();
		}

		object IView.DataContext { set { DataContext = value; } }

		Dispatcher IView.Dispatcher { get { return base.Dispatcher; } }
	}
}
