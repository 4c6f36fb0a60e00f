/*
 * Groups three colors, two flags and an IFC product reference for one viewer product.
 */
using System.Drawing;
using Evrevel.Enterprise.Ifc;

namespace EvrevelViewerInterface
{
    public class clsProduct
    {
        internal Color ProductColor;
        internal Color MyColor;
        internal Color DefaultColor;
        internal bool UseDefault;
        internal bool UseExternalColor;
        internal IfcProduct EvrevelProduct;
        
        public clsProduct()
        {
            // A new instance starts out set to use the default, with no external color.
            UseDefault = true;
            UseExternalColor = false;
        }
    }
}
