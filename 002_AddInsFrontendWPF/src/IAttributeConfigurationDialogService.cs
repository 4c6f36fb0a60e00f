/*
 * Shows an attribute configuration dialog. YesShowAll and OnlyLinkAttributes are aliases of Yes
 * and No, and the default is Yes.
 */
using Integration.Concepts;

namespace AddIns.Frontend.WPF
{
	public enum CanShowAllExternalAttributes { Yes, No, YesShowAll = Yes, OnlyLinkAttributes = No }

	public interface IAttributeConfigurationDialogService
	{
		void Show(IAttributeConfiguration configuration, CanShowAllExternalAttributes canShowAllExternalAttributes = CanShowAllExternalAttributes.Yes);
	}
}
