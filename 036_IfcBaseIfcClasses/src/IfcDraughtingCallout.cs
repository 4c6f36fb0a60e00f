/*
 * Represents a callout with an untyped aggregate of contents and two read-only aggregates of
 * callout relationships, one pointing from it and one pointing to it. Each aggregate is cached in
 * a field and resolved through ObjectStore on every read. Only Contents can be assigned. The two
 * relationship aggregates get their values solely from LoadValues, which reads each one's id from
 * its own column of the data row.
 */
using System.Data;
using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
public class IfcDraughtingCallout : IfcGeometricRepresentationItem {
   /// <summary>
   /// Elements are typed as object, so nothing at compile time limits what the callout contains.
   /// </summary>
   Aggregate<object> aggContents;
   public  Aggregate<object> Contents {
      get { if (aggContents == null) return null; return ObjectStore.Get<Aggregate<object>>((IInstance)aggContents); }
      set { ObjectStore.SetAggregateAttribute<object>(this, "Contents", value); aggContents = value; }
   }


   /// <summary>
   /// This aggregate has no setter, so it stays null until a loaded row supplies an id; the same
   /// applies to IsRelatedToCallout.
   /// </summary>
   Aggregate<IfcDraughtingCalloutRelationship> invAggIsRelatedFromCallout;
   public Aggregate<IfcDraughtingCalloutRelationship> IsRelatedFromCallout {
      get { if (invAggIsRelatedFromCallout == null) return null; return ObjectStore.Get<Aggregate<IfcDraughtingCalloutRelationship>>((IInstance)invAggIsRelatedFromCallout); }
   }
   Aggregate<IfcDraughtingCalloutRelationship> invAggIsRelatedToCallout;
   public Aggregate<IfcDraughtingCalloutRelationship> IsRelatedToCallout {
      get { if (invAggIsRelatedToCallout == null) return null; return ObjectStore.Get<Aggregate<IfcDraughtingCalloutRelationship>>((IInstance)invAggIsRelatedToCallout); }
   }

   #region IInstance
   /// <summary>
   /// Each of the three columns is handled independently. A DBNull column leaves that field as it
   /// was, and an id is narrowed to int before the store lookup.
   /// </summary>
   override protected void LoadValues(DataRow row) {
      base.LoadValues(row);
      long? longValue;
      longValue = row.Field<long?>("Contents"); if (longValue != null) aggContents = ObjectStore.Get<Aggregate<object>>((int)longValue.Value, false, (DataRow)null);
      longValue = row.Field<long?>("IsRelatedFromCallout"); if (longValue != null) invAggIsRelatedFromCallout = ObjectStore.Get<Aggregate<IfcDraughtingCalloutRelationship>>((int)longValue.Value, false, (DataRow)null);
      longValue = row.Field<long?>("IsRelatedToCallout"); if (longValue != null) invAggIsRelatedToCallout = ObjectStore.Get<Aggregate<IfcDraughtingCalloutRelationship>>((int)longValue.Value, false, (DataRow)null);
   }
   #endregion
}
}
