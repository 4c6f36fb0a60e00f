using System;
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>Abstract entity (subtype of IfcProduct) for SpatialStructureElement representation</summary>
    /// <remarks>SpatialStructureElement</remarks>
    /// <developers>IfcEntities.cs c#-template</developers>
    public abstract class IfcSpatialStructureElement : IfcProduct
    {
        #region Attributes
        /// <summary>ELEMENT DEFINITION (IfcSpatialStructureElement): FULL NAME BY WHICH A SPATIAL STRUCTURE ELEMENT CAN BE KNOWN.</summary>
        /// <remarks>LongName</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcLabel)</developers>
        public IfcLabel LongName { get; private set; }
        /// <summary>ELEMENT DEFINITION (IfcSpatialStructureElement): THE TYPE OF COMPOSITION OF THE ELEMENT.</summary>
        /// <remarks>CompositionType</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcElementCompositionEnum)</developers>
        public IfcElementCompositionEnum CompositionType { get; private set; }
        #endregion Attributes

        #region InvAttributes
        /// <remarks>ReferencesElements</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcRelReferencedInSpatialStructure)</developers>
        private EdmAggregate<IfcRelReferencedInSpatialStructure> invAggReferencesElements;
		/// <remarks>ServicedBySystems</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcRelServicesBuildings)</developers>
        private EdmAggregate<IfcRelServicesBuildings> invAggServicedBySystems;
		/// <remarks>ContainsElements</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcRelContainedInSpatialStructure)</developers>
        private EdmAggregate<IfcRelContainedInSpatialStructure> invAggContainsElements;
        #endregion InvAttributes

        #region Properties
        /// <summary>INVERSE</summary>
        /// <remarks>ReferencesElements</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcRelReferencedInSpatialStructure)</developers>
        public EdmAggregate<IfcRelReferencedInSpatialStructure> ReferencesElements
        {
            // The inverse relation lists are resolved through the store on each read; null means
            // the row held no aggregate id, not that a list exists and is empty.
            get { return invAggReferencesElements == null ? null : ObjectStore.Get<EdmAggregate<IfcRelReferencedInSpatialStructure>>(invAggReferencesElements); }
        }
		/// <summary>INVERSE</summary>
        /// <remarks>ServicedBySystems</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcRelServicesBuildings)</developers>
        public EdmAggregate<IfcRelServicesBuildings> ServicedBySystems
        {
            get { return invAggServicedBySystems == null ? null : ObjectStore.Get<EdmAggregate<IfcRelServicesBuildings>>(invAggServicedBySystems); }
        }
		/// <summary>INVERSE</summary>
        /// <remarks>ContainsElements</remarks>
        /// <developers>IfcEntities.cs c#-template(IfcRelContainedInSpatialStructure)</developers>
        public EdmAggregate<IfcRelContainedInSpatialStructure> ContainsElements
        {
            get { return invAggContainsElements == null ? null : ObjectStore.Get<EdmAggregate<IfcRelContainedInSpatialStructure>>(invAggContainsElements); }
        }
        #endregion lnvProperties

        #region Methods
        /// <summary>This method defines the Entity reading actions of the EDM system.</summary>
        /// <param name="row">Datarow that holds the parameters of the entity to be loaded</param>
        /// <developers>IfcEntities.cs c#-template</developers>
        protected override void LoadValues(DataRow row)
        {
            // Product attributes from the base loaders are set before the spatial element's own
            // columns are read.
            base.LoadValues(row);

            // A null label in the row stays null after the explicit conversion.
            LongName = (IfcLabel)row.Field<string>("LongName");
            string stringVal;
            stringVal = row.Field<string>("CompositionType");
            // An empty or null composition string leaves CompositionType at the default value of
            // the enum.
            if (!String.IsNullOrEmpty(stringVal))
            {
                // Enum.Parse is case-sensitive here and throws ArgumentException when the stored
                // text names no member, which stops the load of this row.
                CompositionType = (IfcElementCompositionEnum)Enum.Parse(typeof(IfcElementCompositionEnum), stringVal);
            }
            int? refVal;
            // The same variable is reused for each of the three inverse aggregates; each one is
            // checked for null before it is used.
            refVal = row.Field<int?>("ReferencesElements");
            if (refVal != null)
            {
                invAggReferencesElements = ObjectStore.Get<EdmAggregate<IfcRelReferencedInSpatialStructure>>(refVal.Value, false);
            }
            refVal = row.Field<int?>("ServicedBySystems");
            if (refVal != null)
            {
                invAggServicedBySystems = ObjectStore.Get<EdmAggregate<IfcRelServicesBuildings>>(refVal.Value, false);
            }
            refVal = row.Field<int?>("ContainsElements");
            if (refVal != null)
            {
                invAggContainsElements = ObjectStore.Get<EdmAggregate<IfcRelContainedInSpatialStructure>>(refVal.Value, false);
            }

        }
        #endregion Methods
    }
}
