/*
 * Exposes an image texture's URL reference, a string kept in the Attributes table and converted to
 * and from IfcIdentifier.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcImageTexture : IfcSurfaceTexture
    {

        public IfcIdentifier UrlReference
        {
            get
            {
                return (IfcIdentifier)(string)Attributes["UrlReference"];
            }
            set
            {
                this.SetAttribute<string>("UrlReference", value);
            }
        }

    }


}
