/*
 * Template dialog configuration that adds nothing beyond the inherited multiselect flag.
 */
namespace Desktop.Common.DialogServices.DialogConfigurations
{
	public class SelectRDSTemplateDialogConfiguration : TemplateDialogConfigurationBase
	{
	}
}
