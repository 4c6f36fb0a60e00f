/*
 * Conversion option with null TemplateType and Id 0, which returns a template to untyped.
 */
using Languages;
namespace Domain.Services.Rooms
{
    public class RoomTemplateTypeOption : IConversionTypeOption
    {
        public string Label => Language.GetLang("LANG_STANDARD_ROOM");

        public string TemplateType => null;

        public int Id => 0;
    }
}
