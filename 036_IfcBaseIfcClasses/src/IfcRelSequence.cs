/*
 * Links a relating process to a related process, with a time lag and a sequence kind. The lag
 * lives in the Attributes dictionary as a double? value. The sequence kind may be stored either as
 * a name string or as the enum value itself. Both processes are kept as Unknown id handles,
 * resolved through ObjectStore on each read and only wrapped during loading.
 */
using System;
using System.Data;
using System.Reflection;
using System.Xml.Serialization;


namespace Ifc.Base.IfcClasses
{
    public class IfcRelSequence : IfcRelConnects
    {

        /// <summary>
        /// A wrapped id. It is null until set or loaded.
        /// </summary>
        private Unknown refRelatingProcess;

        private Unknown refRelatedProcess;

        #region Inverse Attributes

        #endregion

        #region Explicit Attributes

        public IfcTimeMeasure TimeLag
        {
            get
            {
                // The entry must be a boxed double or null, or the cast throws.
                return (IfcTimeMeasure)((double?)Attributes["TimeLag"]);
            }
            set
            {
                SetAttribute("TimeLag", (double?)value);
            }
        }

        public IfcSequenceEnum SequenceType
        {
            get
            {
                // The entry may be a name string or an IfcSequenceEnum. The setter stores the
                // enum, so values written here take the second branch.
                var v = Attributes["SequenceType"];
                // Enum.IsDefined matches names case-sensitively. "START_START" parses to
                // START_START, but an empty string, an unknown name or a lowercase name falls
                // through.
                if(v is String)
                    if(!string.IsNullOrEmpty((string)v) && Enum.IsDefined(typeof(IfcSequenceEnum), v))
                        return (IfcSequenceEnum)Enum.Parse(typeof(IfcSequenceEnum), (string)v);

                if(v is IfcSequenceEnum)
                    return (IfcSequenceEnum)v;

                // A null entry, an unmatched string or any other boxed type all end here. This
                // means a read never reports a missing value.
                return IfcSequenceEnum.START_START;
            }
            set
            {
                // The enum value is stored as is, not as its name.
                SetAttribute("SequenceType", value);
            }
        }

        public IfcProcess RelatingProcess
        {
            get
            {
                // Returns null only before the first set or load. The same holds for
                // RelatedProcess.
                if(refRelatingProcess == null)
                    return null;

                return ObjectStore.Get<IfcProcess>(refRelatingProcess);
            }
            set
            {
                // The id returned by the store is narrowed to int and wrapped as the new handle.
                long id = ObjectStore.SetInstanceAttribute<IfcProcess>(this, "RelatingProcess", value);
                refRelatingProcess = new Unknown((int)id);
            }
        }

        public IfcProcess RelatedProcess
        {
            get
            {
                if(refRelatedProcess == null)
                    return null;

                return ObjectStore.Get<IfcProcess>(refRelatedProcess);
            }
            set
            {
                long id = ObjectStore.SetInstanceAttribute<IfcProcess>(this, "RelatedProcess", value);
                refRelatedProcess = new Unknown((int)id);
            }
        }

        #endregion

        protected override void LoadValues( DataRow row )
        {
            // Inherited columns load first. Each process column is then wrapped only when it is
            // non-null.
            base.LoadValues( row );
            long? instanceId;

            instanceId = row.Field<long?>("RelatingProcess");
            if(instanceId.HasValue)
                refRelatingProcess = new Unknown((int)instanceId.Value);

            instanceId = row.Field<long?>("RelatedProcess");
            if(instanceId.HasValue)
                refRelatedProcess = new Unknown((int)instanceId.Value);

        }

    }

}
