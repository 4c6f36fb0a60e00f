using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///The image texture map associates an image with a surface. It can be used to provide, the diffuse color or the opacity density as a function of position on the surface. The IfcBlobTexture is based on a raster image. It assumes the existence of a mapping using parameter space u and v between 0.0 and 1.
    ///</para> 
    /// HISTORY modified in IFC4:changed ImageTexture to its supt BlobTexture
    ///</summary>
    public class IfcBlobTexture : IfcSurfaceTexture
    {
        /// <summary>
        /// <para>
        /// Indicates the format of the raster texture map, e.g., TIFF RGB, Targa, PNG etc.
        /// NOTE: no formats are defined in this release - this has been classified as a 'class 2' change.
        /// </para> 
        /// </summary>
        public IfcIdentifier RasterFormat { get { return (IfcIdentifier)(string)Attributes["RasterFormat"]; } set { SetAttribute(@"RasterFormat", (string)value); } }

        /// <summary>
        /// <para>
        /// Indicates for an image data type where the image data has been encoded as a URI, and further gives the URI pointing to that image data.
        /// </para> 
        /// </summary>
        public bool? RasterCode { get { return (bool?)Attributes["RasterCode"]; } set { SetAttribute(@"RasterCode", value); } }
    }
}
