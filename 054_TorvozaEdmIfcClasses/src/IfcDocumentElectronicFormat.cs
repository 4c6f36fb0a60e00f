/*
 * Plain record of three labels, read straight from columns of the same names with no base loading
 * and no references.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDocumentElectronicFormat : EdmInstance
    {
        public IfcLabel FileExtension { get; private set; }
        public IfcLabel MimeContentType { get; private set; }
        public IfcLabel MimeSubtype { get; private set; }


        protected override void LoadValues(DataRow row)
        {
            // Each string converts implicitly to IfcLabel, and DBNull cells supply null.
            FileExtension = row.Field<string>("FileExtension");
            MimeContentType = row.Field<string>("MimeContentType");
            MimeSubtype = row.Field<string>("MimeSubtype");
        }
    }
}
