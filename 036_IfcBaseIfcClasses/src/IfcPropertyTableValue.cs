using System;
using System.Data;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>Allows to specify a property value with two collection of values, denoted as IfcPropertyTableValue.DefiningValue and IfcPropertyTableValue.DefinedValue. Each defined value shall be associated with a defining value (table pair) by equal list positon. The number of defining values and defined values, respectively, shall be the same.</para>
    /// <para><b>HISTORY</b> New entity in IFC2x2.</para>
    /// 
    /// </summary>
    public class IfcPropertyTableValue : IfcSimpleProperty 
    {
        /// <summary>
        /// Two separate handles; nothing here keeps DefiningValues and DefinedValues the same
        /// length or aligned by position.
        /// </summary>
        private Aggregate<object> aggDefiningValues;
        private Aggregate<object> aggDefinedValues;
        /// <summary>
        /// <para>Textual representation of the curve. The supported expressions to describe the curve as text string are under definition in the IFC2x platform. </para>
        /// 
        /// </summary>
        public IfcText Expression
        {
            get
            {
                // Casts through string, so a stored value of any other type throws here.
                return (IfcText)(String)Attributes["Expression"];
            }
            set
            {
                SetAttribute<String>("Expression", (String)value);
            }
        }

        /// <summary>
        /// <para> Unit, of which defining values are defined in IfcPropertyTableValue.DefiningValues.  Overrides the UnitComponent of the property template definition for the specific case that the property is a numeric value or has a unit expressed. </para>
        /// 
        /// </summary>
        public object DefiningUnit
        {
            get
            {
                // The two units are stored independently, and the defining and defined axes may
                // carry different units.
                return Attributes["DefiningUnit"];
            }
            set
            {
                SetAttribute<object>("DefiningUnit", (object)value);
            }
        }

        /// <summary>
        /// <para> Unit, of which defined values are defined in IfcPropertyTableValue.DefinedValues. Overrides the UnitComponent of the property template definition for the specific case that the property is a numeric value or has a unit expressed.</para>
        /// 
        /// </summary>
        public object DefinedUnit
        {
            get
            {
                return Attributes["DefinedUnit"];
            }
            set
            {
                SetAttribute<object>("DefinedUnit", (object)value);
            }
        }
        /// <summary>
        /// <para>A sequence of single values that define the argument axis of the table property, e.g. the time axis. It is related to a sequence of IfcPropertyTableValue.DefinedValues. If a unit is stated for the defining values, the list is with that unit.</para>
        /// 
        /// </summary>
        public Aggregate<object> DefiningValues
        {
            get
            {
                // Returns null when the axis was never loaded or set, which is distinct from an
                // empty list.
                if (aggDefiningValues == null)
                {
                    return null;
                }
                else
                return ObjectStore.Get<Aggregate<object>>(aggDefiningValues);
            }
            set
            {
                // The store is updated first, and the local handle is cached only if that call
                // returns.
                ObjectStore.SetAggregateAttribute<object>(this, "DefiningValues", value);
                aggDefiningValues = value;
            }
        }
        /// <summary>
        /// <para>A sequence of single values that define the function axis, e.g. the chloride function, of the table property. It is related to a sequence of IfcPropertyTableValue.DefiningValues. If a unit is stated for the defined values, the list is with that unit.</para>
        /// 
        /// </summary>
        public Aggregate<object> DefinedValues
        {
            get
            {
                // Returns null independently of DefiningValues; one axis can be present while the
                // other is null.
                if (aggDefinedValues == null)
                {
                    return null;
                }
                else
                return ObjectStore.Get<Aggregate<object>>(aggDefinedValues);
            }
            set
            {
                // Assigning this axis does not touch DefiningValues, so callers must keep the
                // pair's lengths consistent themselves.
                ObjectStore.SetAggregateAttribute<object>(this, "DefinedValues", value);
                aggDefinedValues = value;
            }
        }
        protected override void LoadValues(DataRow row)
        {
            // Base columns are read before the two axis columns.
            base.LoadValues(row);

            // Each axis id is optional in the row; a null id leaves that handle unset.
            System.Nullable<long>  t = row.Field<System.Nullable<long>>("DefiningValues");
            if (t.HasValue)
            {
                // Each id is cast from long to Int32 before lookup, limiting ids to 32 bits.
                aggDefiningValues = ObjectStore.Get<Aggregate<object>>((long)(Int32)t, false);
            }

            System.Nullable<long>  ae = row.Field<System.Nullable<long>>("DefinedValues");
            // Read separately from DefiningValues; a null here does not affect the defining axis.
            if (ae.HasValue)
            {
                aggDefinedValues = ObjectStore.Get<Aggregate<object>>((long)(Int32)ae, false);
            }
        }
    }
}
