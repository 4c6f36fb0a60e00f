/*
 * Gives a FileClassification its title, classification icon and a read-only state that applies
 * unless the user's AdmRights equal 1; property rows come from the base provider.
 */
using Domain;
using Frontend.WPF.Icons;
using Infrastructure.Data;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using DbParametricItemDisplayablePropertiesProvider = Frontend.Controls.WPF.Property.DbParametricItemDisplayablePropertiesProvider<Domain.FileClassification>;

namespace SYVARO.PropertyPane.Provider.DbParametricItem
{
    public class FileClassificationDisplayablePropertiesProvider : DbParametricItemDisplayablePropertiesProvider
    {
        public FileClassificationDisplayablePropertiesProvider(FileClassification forItem) 
            : base(forItem, new SqlExecuter())
        {
        }

        public override object Icon
        {
            get { return IconManager.GetClassificationImage("Classification32"); }
        }

        public override string Label
        {
            // Prefixes the classification's Name with the localized file-classification text.
            get { return string.Format("{0}: {1}", Language.GetLang("LANG_FILE_CLASSIFICATION"), Item.Name); }
        }

        public override bool IsReadOnly
        {
            // Only AdmRights equal to 1 allow editing.
            get { return ProjectBase.CurrentInstance.CurrentUser.AdmRights != 1; }
        }
    }
}
