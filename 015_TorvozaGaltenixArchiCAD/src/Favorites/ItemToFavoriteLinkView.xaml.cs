/*
 * Code-behind of a view whose WindowLoaded handler passes the view itself to LoadedCommand when
 * one has been set; with no command, nothing happens.
 */
using System.Windows;
using Frontend.Infrastructure.Commands;

namespace Torvoza.Galtenix.ArchiCAD.Favorites
{
	/// <summary>
	/// Interaction logic for ItemToFavoriteLinkView.xaml
	/// </summary>
	public partial class ItemToFavoriteLinkView
	{
		public ItemToFavoriteLinkView()
		{
			InitializeComponent();
		}

		public DelegateCommand LoadedCommand { get; set; }

		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
			this.LoadedCommand?.Execute(this);
		}
	}
}
