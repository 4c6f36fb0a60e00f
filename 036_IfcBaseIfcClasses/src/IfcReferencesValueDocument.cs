using System;
using System.Data;
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// <para>A reference to a document is used to label all values specified within this document. The document may contain test results or references to other standards. Any value that will be specified by using the type  of  IfcValue may use a reference to the document, if the document contains the conditions to be set for this value.Further information can be added in form of a name and a description.</para>
    /// <para><b>HISTORY</b> New entity in Release V1.5</para>
    /// 
    /// </summary>
    public class IfcReferencesValueDocument : Instance 
    {
        /// <summary>
        /// Handle for the applied values linked to this document; null until loaded or assigned.
        /// </summary>
        private Aggregate<IfcAppliedValue> aggReferencingValues;
        /// <summary>
        /// <para>Reference to the document, where the qunatity value is assigned. </para>
        /// 
        /// </summary>
        public object ReferencedDocument
        {
            get
            {
                // Returned as stored, with no type conversion.
                return Attributes["ReferencedDocument"];
            }
            set
            {
                SetAttribute<object>("ReferencedDocument", (object)value);
            }
        }

        /// <summary>
        /// <para>A name given to the document of the quantity value or list.</para>
        /// 
        /// </summary>
        public IfcLabel Name
        {
            get
            {
                // Requires a string or null in the attribute; other types throw.
                return (IfcLabel)(String)Attributes["Name"];
            }
            set
            {
                SetAttribute<String>("Name", (String)value);
            }
        }

        /// <summary>
        /// <para>A further description of the document for the quantity value or list.</para>
        /// 
        /// </summary>
        public IfcText Description
        {
            get
            {
                return (IfcText)(String)Attributes["Description"];
            }
            set
            {
                SetAttribute<String>("Description", (String)value);
            }
        }
        /// <summary>
        /// <para>Multiple use of this document are possible, where each applied value may express a different set of possible values. At each use of a document the set of possible values will be accitated to the application valueset . Therefore one and the same value or list of values will not be assigned twice to the applied value.</para>
        /// 
        /// </summary>
        public Aggregate<IfcAppliedValue> ReferencingValues
        {
            get
            {
                // Returns null rather than an empty aggregate when nothing was linked.
                if (aggReferencingValues == null)
                {
                    return null;
                }
                else
                return ObjectStore.Get<Aggregate<IfcAppliedValue>>(aggReferencingValues);
            }
            set
            {
                // The store is written before the local handle, so a throw leaves the previous
                // handle.
                ObjectStore.SetAggregateAttribute<IfcAppliedValue>(this, "ReferencingValues", value);
                aggReferencingValues = value;
            }
        }
        protected override void LoadValues(DataRow row)
        {
            // This class derives directly from Instance and does not call base.LoadValues; only
            // the ReferencingValues handle is taken from the row.
            System.Nullable<long>  t = row.Field<System.Nullable<long>>("ReferencingValues");
            if (t.HasValue)
            {
                // The id is narrowed from long to Int32 for lookup.
                aggReferencingValues = ObjectStore.Get<Aggregate<IfcAppliedValue>>((long)(Int32)t, false);
            }
        }
    }
}
