using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Represents an EXPRESS declaration of type IfcAppliedValueRelationship, semantical definition, see IFC documentation.
    /// </summary>
    public class IfcAppliedValueRelationship : EdmInstance
    {
        /// <summary>
        /// ComponentOfTotal is an untyped handle, resolved to IfcAppliedValue only on access.
        /// Components is fetched as an aggregate at load time.
        /// </summary>
        private EdmUnknown refComponentOfTotal;
        private EdmAggregate<IfcAppliedValue> aggComponents;
        //✢MethodeDefinitions

        //✢AggregateFactoryMethods

        /// <summary>
        /// Gets the <see cref="IfcArithmeticOperatorEnum"/> ArithmeticOperator.
        /// </summary>
        public IfcArithmeticOperatorEnum ArithmeticOperator { get; private set; }

        /// <summary>
        /// Gets the <see cref="IfcLabel"/> Name.
        /// </summary>
        public IfcLabel Name { get; private set; }

        /// <summary>
        /// Gets the <see cref="IfcText"/> Description.
        /// </summary>
        public IfcText Description { get; private set; }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcAppliedValueRelationship attribute ComponentOfTotal, semantical definition see IFC documentation.
        /// </summary>
        public IfcAppliedValue ComponentOfTotal
        {
            get
            {
                if (refComponentOfTotal != null)
                {
                    // The resolution type is the abstract IfcAppliedValue, so the concrete type
                    // depends on what ObjectStore returns for the handle.
                    return ObjectStore.Get<IfcAppliedValue>(refComponentOfTotal);
                }
                return null;
            }
        }

        /// <summary>
        /// Represents an EXPRESS declaration of IfcAppliedValueRelationship attribute Components, semantical definition see IFC documentation.
        /// </summary>
        public EdmAggregate<IfcAppliedValue> Components
        {
            get
            {
                if (aggComponents != null)
                {
                    return ObjectStore.Get<EdmAggregate<IfcAppliedValue>>(aggComponents);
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
            // A null or empty operator column leaves ArithmeticOperator at its default enum value.
            // Any other text must be an exact member name, or Enum.Parse throws.
            string t = row.Field<string>("ArithmeticOperator");
            if (!string.IsNullOrEmpty(t))
            {
                ArithmeticOperator = (IfcArithmeticOperatorEnum)System.Enum.Parse(typeof(IfcArithmeticOperatorEnum), t);
            }

            Name = (IfcLabel)row.Field<string>("Name");
            Description = (IfcText)row.Field<string>("Description");

            //✢AttributeInitialization

            //DEFINED attribute ComponentOfTotal
            {
                // The name t2 avoids a clash with the string t declared above.
                int? t2 = row.Field<int?>("ComponentOfTotal");
                if (t2 != null)
                    refComponentOfTotal = new EdmUnknown((int)t2);
            }

            //Attribute Components
            {
                // A null Components column leaves Components null, not an empty aggregate.
                int? t2 = row.Field<int?>("Components");
                if (t2 != null)
                    //non base type
                    aggComponents = ObjectStore.Get<EdmAggregate<IfcAppliedValue>>((int)t2, false);
            }
        }
    }
}
