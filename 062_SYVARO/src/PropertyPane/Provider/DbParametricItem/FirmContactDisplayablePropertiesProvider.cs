/*
 * Gives a FirmContact its contact-person icon, a title of localized prefix plus FullName, and a
 * read-only state based on the user's firm rights; rows come from the base provider.
 */
using Domain;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using DbParametricItemDisplayablePropertiesProvider = Frontend.Controls.WPF.Property.DbParametricItemDisplayablePropertiesProvider<Domain.FirmContact>;

namespace SYVARO.PropertyPane.Provider.DbParametricItem
{
    public class FirmContactDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider
    {
        public FirmContactDisplayablePropertiesProvider(FirmContact forItem) 
            : base(forItem, new SqlExecuter())
        {
        }

        public override object Icon
        {
            get { return IconManager.GetFirmImage("ContactPerson32"); }
        }

        public override bool IsReadOnly
        {
            // FirmRights is compared as an integer, so only values of 1 or lower leave the contact
            // editable.
            get { return (int)ProjectBase.CurrentInstance.CurrentUser.FirmRights > 1; }
        }

        public override string Label
        {
            // Uses FullName rather than a single name field in the title.
            get { return string.Format("{0}: {1}", Language.GetLang("LANG_CONTACT_PERSON"), Item.FullName); }
        }
    }
}
