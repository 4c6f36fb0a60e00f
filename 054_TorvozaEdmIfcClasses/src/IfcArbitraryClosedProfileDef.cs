using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcArbitraryClosedProfileDef, semantical definition, see IFC documentation.
    /// </summary>
    public class IfcArbitraryClosedProfileDef : IfcProfileDef
    {
        /// <summary>
        /// The outer curve is an untyped handle, resolved as IfcCurve only when OuterCurve is read.
        /// </summary>
        private EdmUnknown refOuterCurve;
        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Represents an EXPRESS declaration of IfcArbitraryClosedProfileDef attribute OuterCurve, semantical definition see IFC documentation.
        /// </summary>
        public IfcCurve OuterCurve
        {
            get
            {
                if (refOuterCurve != null)
                {
                    return ObjectStore.Get<IfcCurve>(refOuterCurve);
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
            // Profile type and name must load first. Subclasses of this class also rely on this
            // chain.
            base.LoadValues(row);

            //✢AttributeInitialization

            //Attribute OuterCurve
            {
                // A null column leaves OuterCurve null.
                int? t = row.Field<int?>("OuterCurve");
                if (t != null)
                    refOuterCurve = new EdmUnknown((int)t);
            }
        }
    }
}
