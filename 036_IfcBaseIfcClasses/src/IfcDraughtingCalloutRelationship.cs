using System.Data;
using IfcCommon;
using Ifc.Base;
using Ifc.Base.IfcBasicMeasureTypes;
using Ifc.Base.IfcSelectTypes;
using Ifc.Base.IfcResourceTypes;
using Ifc.Base.IfcAttributeTypes;


namespace Ifc.Base.IfcClasses {
/// <summary>
/// In an IfcTextLiteral, IfcAnnotationCurveOccurence or IfcAnnotationSymbolOccurence,
/// multiple callouts may be applied, to indicate their use in different situations,
/// or/and to indicate different measure values. The alternative callout may be indicated
/// through one of the generic entity relationships (IfcRelAssociatesClassification or
/// IfcRelCoversProperties). 
/// 
/// NOTE that only the value of a single callout is relevant. Therefore IfcDraughtingCallout
/// is not intended to have further sub-types.
/// </summary>
public class IfcDraughtingCalloutRelationship : Instance {
   /// <summary>
   /// Name and description are stored as plain strings and wrapped in the label and text types when
   /// read.
   /// </summary>
   public IfcLabel  Name {
      get { return (IfcLabel)(string)Attributes["Name"]; }
      set { SetAttribute<string>("Name", value); }
   }
   public IfcText  Description {
      get { return (IfcText)(string)Attributes["Description"]; }
      set { SetAttribute<string>("Description", value); }
   }
   Unknown refRelatingDraughtingCallout;
   /// <summary>
   /// The cached value is only an id wrapper; each read looks the callout up in the store by that
   /// id.
   /// </summary>
   public IfcDraughtingCallout  RelatingDraughtingCallout {
      get { if (refRelatingDraughtingCallout == null) return null; return ObjectStore.Get<IfcDraughtingCallout>(refRelatingDraughtingCallout); }
      // The setter keeps the id the store returns after writing, narrowed from long to int.
      set { long id = ObjectStore.SetInstanceAttribute<IfcDraughtingCallout>(this, "RelatingDraughtingCallout", value); refRelatingDraughtingCallout = new Unknown((int)id); }
   }
   Unknown refRelatedDraughtingCallout;
   public IfcDraughtingCallout  RelatedDraughtingCallout {
      get { if (refRelatedDraughtingCallout == null) return null; return ObjectStore.Get<IfcDraughtingCallout>(refRelatedDraughtingCallout); }
      set { long id = ObjectStore.SetInstanceAttribute<IfcDraughtingCallout>(this, "RelatedDraughtingCallout", value); refRelatedDraughtingCallout = new Unknown((int)id); }
   }


   #region IInstance
   /// <summary>
   /// The base loader is not called here, so only the two callout reference columns are read into
   /// the fields.
   /// </summary>
   override protected void LoadValues(DataRow row) {
      long? longValue;
      // The stored long id is cast to int before it is wrapped.
      longValue = row.Field<long?>("RelatingDraughtingCallout"); if (longValue != null) refRelatingDraughtingCallout = (Unknown)new Unknown((int)longValue);
      longValue = row.Field<long?>("RelatedDraughtingCallout"); if (longValue != null) refRelatedDraughtingCallout = (Unknown)new Unknown((int)longValue);
   }
   #endregion
}
}
