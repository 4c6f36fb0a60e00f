/*
 * Sets up the shared model client for another CAD application, giving its pipe address, process
 * name, display name and localized error texts.
 */
using Languages;

namespace Desktop.Common.Wcf
{
    public class DbToRevitWcfClient : DbToModelWcfClientBase, IDbToRevitWcfClient
    {
        public const string BaseAddress = "net.pipe://localhost/galteNix/Revit";
        public DbToRevitWcfClient()
            : base(BaseAddress, "Revit", "Autodesk Revit", Language.GetLang("LANG_REVIT_NOT_RUNNING"), Language.GetLang("LANG_REVIT_IS_BUSY"), Language.GetLang("LANG_MULTIPLE_REVIT_INSTANCES")) { }
    }
}
