using Domain;
using Languages;

namespace Desktop.Common.Queries
{
    /// <summary>
    /// The label an existing equipment item goes by in titles and menus (its dialog, the open
    /// entries of an occurrence's existing equipment submenu): as its property panel names it.
    /// </summary>
    public class ExistingEquipmentLabel
    {
        public string Get(ExistingEquipment item)
        {
            return Language.GetLang("LANG_EXISTING_EQUIPMENT") + ": " + item?.Name;
        }
    }
}
