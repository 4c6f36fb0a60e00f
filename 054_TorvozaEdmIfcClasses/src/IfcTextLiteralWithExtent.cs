using System.Data;
using System.Linq;

using Torvoza.Edm.IfcClasses.EnumTypes;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Text characters contained within a planar extent and with clipping allowed.
    /// </summary>
    /// <remarks>
    /// It is intended for the presentation of text within some confined space. Sub- and superscript may also be added. In this case,
    /// the string is formatted such that \S\<superscript characters>\S\ indicates that the characters between the backslashes are to
    /// be represented as superscript and \X\<subscript characters>\S\ for subscript characters. Special symbols are included using
    /// the entry @@xxxx where xxxx is the four hex digit code to the IS010646 code table. If the text cannot be written within the
    /// planar extent specified, from the text alignment and the text path, then clipping is performed (subtype
    /// IfcTextLiteralWithExtent).  An alignment type is assigned to the text body (the rectangular convex hull, surrounding the text
    /// characters).  The placement of the text literal is expressed explicitly independent of the IfcDraughtingCalloutt, since it may be
    /// used independently of that container. The text literal will be fitted within the rectangular area.
    /// By specifying the text path, left or right, a two dimensional presentation is specified that can rotate in any direction. By
    /// specifying up or down, the text presentation is vertical, parallel to the z-axis.Inserting texts can also be done using the
    /// IfcTextLiteralWithExtent.
    /// </remarks>
    public class IfcTextLiteralWithExtent : IfcTextLiteral
    {
        /// <summary>
        /// Only the id of the extent is kept here; the object is resolved through the store when
        /// Extent is read.
        /// </summary>
        private EdmUnknown refExtent;

        /// <summary>
        /// Relative box alignment of the text literal within its extent.
        /// </summary>
        public IfcBoxAlignment BoxAlignment { get; private set; }

        /// <summary>
        /// Extent area within which the text is to present. The extent is described by its alignment (Left, Right, UpLeft etc.).
        /// </summary>
        public IfcPlanarExtent Extent
        {
            get
            {
                // Resolves the stored id to an IfcPlanarExtent on every call; null when the row
                // had no extent.
                return refExtent == null ? null : ObjectStore.Get<IfcPlanarExtent>(refExtent);
            }
        }

        /// <summary>
        /// Base text values are loaded first, so Literal and Path are set before the alignment and
        /// extent.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            // Box alignment is a string cast to IfcBoxAlignment, not parsed as an enum, so no name
            // check happens here.
            this.BoxAlignment = (IfcBoxAlignment) row.Field<string>("BoxAlignment");
            // The Extent column holds an instance id, wrapped in EdmUnknown rather than fetched
            // now.
            int? Extent = row.Field<int?>("Extent");
            
            if (Extent != null)
                this.refExtent = new EdmUnknown((int)Extent);
        }
    }
}
