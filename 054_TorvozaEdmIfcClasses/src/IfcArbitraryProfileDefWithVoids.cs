using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcArbitraryProfileDefWithVoids, semantical definition, see IFC documentation.
    /// </summary>
    public class IfcArbitraryProfileDefWithVoids : IfcArbitraryClosedProfileDef
    {
        /// <summary>
        /// The voids are held as a typed aggregate fetched at load time, alongside the outer curve
        /// inherited from the base class.
        /// </summary>
        private EdmAggregate<IfcCurve> aggInnerCurves;
        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Represents an EXPRESS declaration of IfcArbitraryProfileDefWithVoids attribute InnerCurves, semantical definition see IFC documentation.
        /// </summary>
        public EdmAggregate<IfcCurve> InnerCurves
        {
            get
            {
                if (aggInnerCurves != null)
                {
                    return ObjectStore.Get<EdmAggregate<IfcCurve>>(aggInnerCurves);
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
            // The base chain loads the profile fields and the outer curve before the inner curves
            // are read.
            base.LoadValues(row);

            //✢AttributeInitialization

            //Attribute InnerCurves
            {
                // A null column leaves InnerCurves null, not an empty aggregate.
                int? t = row.Field<int?>("InnerCurves");
                if (t != null)
                    //non base type
                    aggInnerCurves = ObjectStore.Get<EdmAggregate<IfcCurve>>((int)t, false);
            }
        }
    }
}
