/*
 * Conversion option with fixed id 0 and template type "R". Its label is looked up on every read.
 */
using Languages;

namespace Domain.Services.Rooms
{
	public class RdsTypeOption : IConversionTypeOption
	{
		public string Label { get { return Language.GetLang("LANG_RFP"); } }
		public string TemplateType { get { return "R"; } }
		public int Id { get { return 0; } }
	}
}
