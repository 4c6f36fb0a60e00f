/*
 * A parametric database item for Midafen document info, extended with an UpdatedBy user reference.
 */
using DbItemMidafenDocumentInfo = Infrastructure.ORM.DbParametricItem;
using GaltenixUser = Domain.GaltenixUser;

namespace Desktop.Reports.CustomSources.Midafen
{
    class MidafenDocumentInfo : DbItemMidafenDocumentInfo
    {
        public GaltenixUser UpdatedBy { get; set; }
    }
}
