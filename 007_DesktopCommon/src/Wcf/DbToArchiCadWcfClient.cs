/*
 * Sets up the shared model client for one CAD application: its named-pipe base address, the
 * process name to look for, its display name and its localized error texts.
 */
using Languages;

namespace Desktop.Common.Wcf
{
    public class DbToArchiCadWcfClient : DbToModelWcfClientBase, IDbToArchiCadWcfClient
    {
        public const string BaseAddress = "net.pipe://localhost/galteNix/ArchiCAD";
        public DbToArchiCadWcfClient()
            : base(BaseAddress, "ArchiCAD", "Graphisoft ArchiCAD", Language.GetLang("LANG_ARCHICAD_NOT_RUNNING"), Language.GetLang("LANG_ARCHICAD_IS_BUSY"), Language.GetLang("LANG_MULTIPLE_ARCHICAD_INSTANCES")) { }
    }
}
