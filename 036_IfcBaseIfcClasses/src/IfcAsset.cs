using System.Linq;
using System.Data;
using System.Runtime.CompilerServices;

namespace Ifc.Base.IfcClasses
{
    ///<summary>
    ///<para>
    ///The IfcAsset defines a grouping of products by an owner for a specific financial management perspective. The individual assignment of products to an asset, refers to the IfcRelAssignsToGroup relationship and the IfcAsset particularly refers to financial attributes of how an asset is managed.
    ///</para> 
    /// HISTORY: New entity in IFC Release 2x2.
    ///<para>
    ///Definitions from IAI documents:
    ///<dl>
    ///<dt>fixed asset</dt><dd>A product or item may be used for physical asset management or for financial asset management. For structured financial management, an asset can be classified as a fixed asset for example in accordance with the standardized reporting framework (XBRL) that contains a whole set of different data attributes and information entities relating to fixed assets. A fixed asset may also be a different classification that is appropriate to the specific location taken in the financial report as, for example, a non-fixed asset or inventories.</dd>
    ///</dl>
    ///</para>
    ///<para>
    ///Definitions from <a href="http://www.buildingsmart-tech.org/ifc/IFC4/final/html/link/ifcasset.htm">IFC documentation</a>.
    ///</para>
    ///</summary>
    public class IfcAsset : IfcGroup
    {
        /// <summary>
        /// <para>
        /// Unique identification in some type of national register. For example government institution or asset financial register.
        /// </para> 
        /// Note: Identifications will differ for different countries.
        /// </summary>
        public IfcIdentifier AssetID { get { return (IfcIdentifier)(string)Attributes["AssetID"]; } set { SetAttribute(@"AssetID", (string)value); } }

        /// <summary>
        /// <para>
        /// Actor that is in the role of the owner, who is accountable for the resource. The owner often has a legal title of the object.
        /// </para> 
        /// HISTORY: new data type since IFC4 (before was IfcActorSelect).
        /// </summary>
        public object Owner { get { return Attributes["Owner"]; } set { SetAttribute(@"Owner", value); } }

        /// <summary>
        /// <para>
        /// Actor that is in the role of the user, who is responsible for the proper and efficient functioning of the resource to carry out its intended purpose.
        /// </para> 
        /// HISTORY: new data type since IFC4 (before was IfcActorSelect).
        /// </summary>
        public object User { get { return Attributes["User"]; } set { SetAttribute(@"User", value); } }

        /// <summary>
        /// <para>
        /// Original cost of the asset. The value is related to a year given by IncorporationDate.
        /// </para> 
        /// </summary>
        public IfcCostValue OriginalValue
        {
            // Every reference property in this class follows the same pattern: null when the field
            // is unset, otherwise a fresh store lookup through the cached instance.
            get
            {
                if (refOriginalValue == null) return null;
                return ObjectStore.Get<IfcCostValue>((IInstance)refOriginalValue);
            }
            set
            {
                // Owner and User are plain attribute values, while these cost, person and date
                // references are written through SetInstanceAttribute and also cached locally.
                ObjectStore.SetInstanceAttribute(this, @"OriginalValue", value);
                refOriginalValue = value;
            }
        }
        private IfcCostValue refOriginalValue;
        /// <summary>
        /// <para>
        /// Currently reported accounting value of the asset. The value is related to the financial year end.
        /// </para> 
        /// </summary>
        public IfcCostValue CurrentValue
        {
            get
            {
                if (refCurrentValue == null) return null;
                return ObjectStore.Get<IfcCostValue>((IInstance)refCurrentValue);
            }
            set
            {
                ObjectStore.SetInstanceAttribute(this, @"CurrentValue", value);
                refCurrentValue = value;
            }
        }
        private IfcCostValue refCurrentValue;
        /// <summary>
        /// <para>
        /// Cost to replace the facility with an asset with a like function.
        /// </para> 
        /// Note: Notice that the total replacement cost is not the sum of CurrentValue and DepreciatedValue
        /// </summary>
        public IfcCostValue TotalReplacementCost
        {
            get
            {
                if (refTotalReplacementCost == null) return null;
                return ObjectStore.Get<IfcCostValue>((IInstance)refTotalReplacementCost);
            }
            set
            {
                ObjectStore.SetInstanceAttribute(this, @"TotalReplacementCost", value);
                refTotalReplacementCost = value;
            }
        }
        private IfcCostValue refTotalReplacementCost;
        /// <summary>
        /// <para>
        /// Reference to the person reponsible for the asset (or product).
        /// </para> 
        /// HISTORY Person defined as new entity in IFC Release 2x2.
        /// </summary>
        public IfcPerson ResponsiblePerson
        {
            // The responsible person resolves through the store just as the cost values do. A null
            // field gives null, not an empty person.
            get
            {
                if (refResponsiblePerson == null) return null;
                return ObjectStore.Get<IfcPerson>((IInstance)refResponsiblePerson);
            }
            set
            {
                ObjectStore.SetInstanceAttribute(this, @"ResponsiblePerson", value);
                refResponsiblePerson = value;
            }
        }
        private IfcPerson refResponsiblePerson;
        /// <summary>
        /// <para>
        /// Date when the asset was incorporated (or product was installed)
        /// </para> 
        /// HISTORY IfcCalendarDate defined as new entity in IFC Release 2x2.
        /// </summary>
        public IfcCalendarDate IncorporationDate
        {
            get
            {
                if (refIncorporationDate == null) return null;
                return ObjectStore.Get<IfcCalendarDate>((IInstance)refIncorporationDate);
            }
            set
            {
                // Setting null still goes through the store first and then clears the cached
                // field.
                ObjectStore.SetInstanceAttribute(this, @"IncorporationDate", value);
                refIncorporationDate = value;
            }
        }
        private IfcCalendarDate refIncorporationDate;
        /// <summary>
        /// <para>
        /// Amount that the asset has been depreciated.
        /// </para> 
        /// </summary>
        public IfcCostValue DepreciatedValue
        {
            get
            {
                if (refDepreciatedValue == null) return null;
                return ObjectStore.Get<IfcCostValue>((IInstance)refDepreciatedValue);
            }
            set
            {
                ObjectStore.SetInstanceAttribute(this, @"DepreciatedValue", value);
                refDepreciatedValue = value;
            }
        }
        private IfcCostValue refDepreciatedValue;

        /// <summary>
        /// The group columns load first through base.LoadValues, then the six reference columns.
        /// Each one stays null when its column is null.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? valOriginalValue = row.Field<long?>("OriginalValue");
            // Each stored id is narrowed from long to int before lookup, so ids must fit in an
            // int.
            if (valOriginalValue.HasValue) refOriginalValue = ObjectStore.Get<IfcCostValue>((int)valOriginalValue.Value);
            long? valCurrentValue = row.Field<long?>("CurrentValue");
            if (valCurrentValue.HasValue) refCurrentValue = ObjectStore.Get<IfcCostValue>((int)valCurrentValue.Value);
            long? valTotalReplacementCost = row.Field<long?>("TotalReplacementCost");
            if (valTotalReplacementCost.HasValue) refTotalReplacementCost = ObjectStore.Get<IfcCostValue>((int)valTotalReplacementCost.Value);
            long? valResponsiblePerson = row.Field<long?>("ResponsiblePerson");
            // The person id is resolved eagerly at load time, unlike the Unknown-index handles
            // used by the profile classes.
            if (valResponsiblePerson.HasValue) refResponsiblePerson = ObjectStore.Get<IfcPerson>((int)valResponsiblePerson.Value);
            long? valIncorporationDate = row.Field<long?>("IncorporationDate");
            if (valIncorporationDate.HasValue) refIncorporationDate = ObjectStore.Get<IfcCalendarDate>((int)valIncorporationDate.Value);
            long? valDepreciatedValue = row.Field<long?>("DepreciatedValue");
            if (valDepreciatedValue.HasValue) refDepreciatedValue = ObjectStore.Get<IfcCostValue>((int)valDepreciatedValue.Value);
        }
    }
}
