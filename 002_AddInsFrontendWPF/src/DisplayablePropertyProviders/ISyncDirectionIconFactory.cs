/*
 * Lists the sync directions of a property and builds a WPF icon control for each direction, plus a
 * blank placeholder.
 */
using System.Windows.Controls;

namespace AddIns.Frontend.WPF.DisplayablePropertyProviders
{
	public enum SyncDirection
	{
		None,
		Key,
		ToExternal,
		ToGaltenix
	}

	public interface ISyncDirectionIconFactory
	{
		UserControl CreateKeyIcon();
		UserControl CreateToGaltenixIcon(string externalAttributeLabel);
		UserControl CreateToExternalIcon(string externalAttributeLabel);
		UserControl CreateEmptySpaceIconView();
	}
}
