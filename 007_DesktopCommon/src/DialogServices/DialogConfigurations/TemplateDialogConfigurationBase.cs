/*
 * Shared base for template dialog configurations; multiselect starts enabled until a caller turns
 * it off.
 */
namespace Desktop.Common.DialogServices.DialogConfigurations
{
	public abstract class TemplateDialogConfigurationBase
	{
		public bool Multiselect { get; set; } = true;
	}
}
