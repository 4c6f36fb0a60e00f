using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcArbitraryOpenProfileDef, semantical definition, see IFC documentation.
    /// </summary>
    public class IfcArbitraryOpenProfileDef : IfcProfileDef
    {
        /// <summary>
        /// The curve is stored untyped and is narrowed to IfcBoundedCurve only on access.
        /// </summary>
        private EdmUnknown refCurve;
        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Represents an EXPRESS declaration of IfcArbitraryOpenProfileDef attribute Curve, semantical definition see IFC documentation.
        /// </summary>
        public IfcBoundedCurve Curve
        {
            get
            {
                if (refCurve != null)
                {
                    return ObjectStore.Get<IfcBoundedCurve>(refCurve);
                }
                return null;
            }
        }

        /// <summary>
        /// Loads the values given in the <see cref="System.Data.DataRow"/> into the current instance.
        /// </summary>
        /// <param name="row">Data store record of this instance.</param>
        protected override void LoadValues(System.Data.DataRow row)
        {
            // Profile type and name load before the curve column is read.
            base.LoadValues(row);

            //✢AttributeInitialization

            //Attribute Curve
            {
                // A null Curve column means the Curve property returns null.
                int? t = row.Field<int?>("Curve");
                if (t != null)
                    refCurve = new EdmUnknown((int)t);
            }
        }
    }
}
