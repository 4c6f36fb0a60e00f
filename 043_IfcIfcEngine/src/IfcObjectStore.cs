/*
 * Wraps one native IFC engine model, held as an integer handle, as an object store. Open loads an
 * existing file and NewModel creates an empty model with a header. New then creates typed
 * instances, the Set methods write attribute and aggregate values through the wrapped instances,
 * and GetAllProperties flattens an object's attributes, property sets and quantities into keyed
 * properties. SaveAs, SaveAndClose, Close or Dispose end the lifecycle, and Close resets the
 * handle to zero. Writing needs a non-null WriteContext, and every root instance created through
 * this store shares one lazily created owner history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ifc.Base;
using Ifc.Base.IfcClasses;
using System.Text;
using System.IO;
using IfcClasses = Ifc.Base.IfcClasses;
using System.Diagnostics;
using Ifc.Base.Extensions;

namespace Ifc.IfcEngine
{

        /// <summary>
        /// Every engine call made here goes through the int handle in model, so all members depend
        /// on it being open and non-zero.
        /// </summary>
        public class IfcObjectStore : IfcObjectStoreBase, IDisposable
    {
            /// <summary>
            /// Stays null when the store was opened without options; New checks this field to
            /// refuse writes on a read-only store.
            /// </summary>
            private readonly WriteContext writeContext;
            // 
            // On demand loaded instances
            //
            private readonly Lazy<Ifc.Base.IfcClasses.IfcOwnerHistory> ownerHistory;

            /*
            Header Section
        3.  All content produced by IFC Engine, that references an object in a EXPRESS schema 
            *****  or the EXPRESS schema itself shall use the upper case names of the schema.  *****
        */

            private int model;

            /// <summary>
            /// Only assigned its default value here; Header exposes it and CreateHeader reads its
            /// fields.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private readonly IfcFileHeader header = default(IfcFileHeader);


            /// <summary>
            /// The engine API takes int handles, so the long handle is narrowed once here and
            /// reused by every later call.
            /// </summary>
            protected IfcObjectStore(long model)
            {
                this.model = (int)model;

            }

            /// <summary>
            /// Chains to the handle constructor first, so model is already set when the lazy
            /// factory below later reads this.model.
            /// </summary>
            protected IfcObjectStore(long model, WriteContext options) : this(model)
            {
                writeContext = options;

                // The factory runs at most once, on first access of Value, and stamps the new
                // owner history with the engine's timestamp for this model.
                ownerHistory = new Lazy<IfcOwnerHistory>(() =>
                            new IfcOwnerHistoryWriter(this).CreateNew(writeContext, new IfcTimeStamp(IfcEngine.getTimeStamp(this.model)))
                        );


            }

            public IfcFileHeader Header
            {
                get { return header; }
             }

        /// <summary>
        /// Creates a native instance of the entity named after T, gives IfcRoot-derived entities a
        /// fresh GlobalId and the shared owner history, then wraps the handle through Get.
        /// </summary>
        public override T New<T>()
            {
                // Open weather if its been opendend for write

                if (writeContext == null)
                {
                    throw new IfcEngineException("You must open the model for write");
                }


                // The entity name is the CLR type name, so T's class name must match a schema
                // entity name exactly.
                int i = IfcEngine.sdaiCreateInstanceBN(model, typeof(T).Name);

                // IsSubclassOf is strict, so only types derived from IfcRoot get GlobalId and
                // OwnerHistory; IfcRoot itself does not match.
                if (typeof(T).IsSubclassOf(typeof(IfcRoot)))
                {
                    // Its a root object, do root stuff, (and owner history)

                    IfcEngine.sdaiPutAttrBN(i, "GlobalId", 11, Encoding.Unicode.GetBytes(CompressedGuidFactory.Build()));



                    // The first root instance triggers creation of the owner history; every later
                    // one reuses the same instance.
                    var oh = ownerHistory.Value;




                      // Links the new instance to the shared owner history by its id, narrowed to
                      // int for the engine call.
                      IfcEngine.sdaiPutAttrBN(i, "OwnerHistory", 6, (int)oh.InstanceId);

                }

                // The cast goes through object because the return type of Get and T are not
                // statically related.
                T result = (T)(object)Get(i);


                return result;
            }

            /// <summary>
            /// init runs after GlobalId and OwnerHistory are set, so it can overwrite them; if init
            /// throws, the instance still exists in the model.
            /// </summary>
            public override T New<T>(Action<T> init)
            {
                var type = this.New<T>();
                init(type);

                return type;
            }

            /// <summary>
            /// Both files are checked before the engine is called. A null options value yields a
            /// store that can read but whose New throws.
            /// </summary>
            public static IIfcObjectStore Open(string filePath, string schemaFilePath, WriteContext options = null)
            {
                if (!File.Exists(schemaFilePath))
                {
                    throw new FileNotFoundException("Unable to locate schema file to open: " + schemaFilePath);
                }
                if (!File.Exists(filePath))
                {
                    throw new FileNotFoundException("Unable to locate file to open: " + filePath);
                }

                // open for read
                int model = IfcEngine.sdaiOpenModelBN(0, filePath, schemaFilePath);

                // The engine signals a failed load with a zero handle.
                if (model == 0)
                {
                    throw new IfcEngineException("Unable to load model " + filePath + " with schema " + schemaFilePath);
                }


                return new IfcObjectStore(model, options);
            }

            /// <summary>
            /// Saves first because Close resets the handle to zero, after which no save is
            /// possible.
            /// </summary>
            public void SaveAndClose(string saveAsPath)
            {

                // SaveAs
                IfcEngine.sdaiSaveModelBN(model, saveAsPath);

                Close();


            }

            /// <summary>
            /// The base store is closed before the native model. Zeroing model afterwards makes
            /// SaveAs throw instead of passing a stale handle.
            /// </summary>
            public override void Close()
            {

                base.Close();
                IfcEngine.sdaiCloseModel(model);
                model = 0;


                Trace.WriteLine("Closing model");
            }

        /// <summary>
        /// Creates an empty model for the schema and writes its file header before returning.
        /// options must be non-null for New to work on the result.
        /// </summary>
        public static IfcObjectStore NewModel(string schemaFilePath,  WriteContext options)
            {
                if (!File.Exists(schemaFilePath))
                {
                    throw new FileNotFoundException("Unable to locate schema file to open: " + schemaFilePath);
                }



                int model = IfcEngine.sdaiCreateModelBN(0, null, schemaFilePath);

                if (model == 0)
                {
                    throw new IfcEngineException("Unable to create new model with schema " + schemaFilePath);
                }

                var ose = new IfcObjectStore(model, options);


                // CreateHeader is called without a schema argument, so the header names IFC2X3
                // whatever schema file was given.
                ose.CreateHeader();


                return ose;
            }

            /// <summary>
            /// Saves without closing, so the store stays usable afterwards.
            /// </summary>
            public void SaveAs(string filePath)
            {
                if (model == 0)
                    throw new IfcEngineException("No open model");

                IfcEngine.sdaiSaveModelBN(model, filePath);
            }

            /// <summary>
            /// Delegates to Close, so a using block saves nothing; call SaveAs before it ends.
            /// </summary>
            public void Dispose()
            {
                Close();
            }

        /// <summary>
        /// Dispatches on the value in a fixed order: null, IValueStruct, Instance, enum, then
        /// primitive type code. Nullable&lt;T&gt; is unwrapped first, so an int? value reaches the
        /// Int32 case. The null check must come first because later branches call value.GetType().
        /// </summary>
        public override void SetAttribute<T>(Instance instance, string key, T value)
        {
            var tType = typeof(T);
            var innerType = Nullable.GetUnderlyingType(tType);
            if (innerType != null)
                tType = innerType;

            if (value == null)
            {
                // Set null values...?
                instance.SetNullValue(key);
            }
            else if (value is IValueStruct sValue)
            {
                instance.SetAdbValue(key, sValue);
            }
            else if (tType.IsSubclassOf(typeof(Instance)) || value.GetType().IsSubclassOf(typeof(Instance)))
            {
                instance.SetValue(key, (Instance)(object)value);
            }
            else if (tType.IsEnum)
            {
                instance.SetValue(key, (Enum)(object)value);
            }
            else
            {
                switch (Type.GetTypeCode(tType))
                {
                    // All four integer kinds are stored as int through Convert.ToInt32: a long 5
                    // becomes 5, while a uint of 3000000000 is out of range and Convert throws
                    // OverflowException.
                    case TypeCode.Int32:
                    case TypeCode.UInt32:
                    case TypeCode.Int64:
                    case TypeCode.UInt64:
                        instance.SetValue(key, Convert.ToInt32((object)value));
                        break;
                    // float values are widened to double, the only floating type passed to the
                    // engine.
                    case TypeCode.Single:
                    case TypeCode.Double:
                        instance.SetValue(key, Convert.ToDouble((object)value));
                        break;
                    case TypeCode.String:
                        instance.SetValue(key, (string)(object)value);
                        break;
                    default:
                        // Any other type code, such as Boolean or Decimal, ends here with an
                        // ArgumentException.
                        throw new ArgumentException(string.Format("Unsupported datatype to set value for property:'{0}' on '{1}'. Given type: {2}, type code: {3}", key, instance, tType, Type.GetTypeCode(tType)));
                }
            }
        }

        /// <summary>
        /// Accepts only values whose static type T derives from Instance and returns the referenced
        /// instance's id.
        /// </summary>
        public override long SetInstanceAttribute<T>(Instance instance, string key, T value)
        {

            var tType = typeof(T);
            // Unlike SetAttribute, only the static T is checked, so a value typed as a base class
            // or interface is rejected.
            if (tType.IsSubclassOf(typeof(Instance)))
            {
                instance.SetValue(key, (Instance)(object)value);
            }
            else
            {
                throw new ArgumentException(string.Format("Unsupported datatype to set instance attribute value for property:'{0}' on '{1}'. Given type: {2}", key, instance, tType));
            }

            return value.InstanceId;
        }

        /// <summary>
        /// Picks the element conversion from T, creates a native aggregate under key, then binds
        /// value to the new aggregate id and to this store. For example, an
        /// Aggregate&lt;IfcLengthMeasure&gt; holding 2.5 and 4.0 becomes an engine aggregate of the
        /// doubles 2.5 and 4.0.
        /// </summary>
        public override long SetAggregateAttribute<T>(Instance instance, string key, Aggregate<T> value)
        {
            long aggregateId = 0;

            var setAds = false;
            var tType = typeof(T);
            // value.Any() guards First() against an empty aggregate. An empty aggregate whose T is
            // not an Instance type falls through to the numeric branches or the exception.
            if (tType.IsSubclassOf(typeof(Instance)) || (value.Any() && value.First().GetType().IsSubclassOf(typeof(Instance))))
            {
                aggregateId = instance.CreateAggregate(key, value.Cast<Instance>());
                setAds = true;
            }
            else if (tType == typeof(double))
            {
                aggregateId = instance.CreateAggregate(key, value.Cast<double>());
                setAds = true;
            }
            else if (tType == typeof(IfcLengthMeasure))
            {
                // Each measure is unwrapped to its raw value and unboxed, so the raw value must be
                // a boxed double or the cast throws InvalidCastException.
                aggregateId = instance.CreateAggregate(key, value.Cast<IfcLengthMeasure>().Select(x => (double)(object)x.GetRawValue()));
                setAds = true;
            }
            else if(tType == typeof(double?))
            {
                aggregateId = instance.CreateAggregate(key, value.Cast<double>());
                setAds = true;
            }
            else
            {
                throw new ArgumentException(string.Format("Unsupported datatype to set aggregate value for property:'{0}' on '{1}'. Given type: {2}", key, instance, tType));
            }

            if (setAds)
            {
                value.InstanceId = aggregateId;
                value.ObjectStore = this;
            }

            return aggregateId;
        }

        public override void RemoveAggregateMember(IAggregate aggregateInstance, object member)
        {
            throw new NotImplementedException("Must implement remove using xxxx function");
        }

        /// <summary>
        /// Appending is delegated to the aggregate itself; this store adds nothing.
        /// </summary>
        public override void AppendAggregateMember(IAggregate aggregateInstance, object member)
        {
            aggregateInstance.AppendAggregateValue(member);
        }

        /// <summary>
        /// IfcObject is tested before IfcTypeObject, and any other root type throws. The ToList
        /// call forces the lazy iterators below to run and drops the keys.
        /// </summary>
        public override List<IExProperty> GetAllProperties(IfcRoot ifcRoot)
        {
            IEnumerable<KeyValuePair<string, IExProperty>> q;

            switch (ifcRoot)
            {
                case IfcObject o: q = GetAllProperties(o); break;
                case IfcTypeObject t: q = GetAllProperties(t); break;
                default:
                    throw new IfcEngineException("GetAllProperties are only supporter for IfcObject or IfcTypeObject");
            }

            return q.Select(x => x.Value).ToList();
        }

        /// <summary>
        /// Each call returns a new command bound to the current handle, which is zero after Close.
        /// </summary>
        public override ICommand GetCommand()
        {
            return new IfcEngineCommand(this.model);
        }

        /// <summary>
        /// Yields the object's own attributes first, skipping values of type Int64. It then yields
        /// property sets from IfcRelDefinesByProperties relations, then the related type's
        /// properties with keys starting with "type.". For example, attribute Name gives
        /// "attributes.Name", and the same attribute on the type gives "type.attributes.Name".
        /// </summary>
        private IEnumerable<KeyValuePair<string, IExProperty>> GetAllProperties(IfcObject ifcRoot)
        {
            // attributes
            foreach (var item in ifcRoot.Attributes.Where(a => !(a.Value is Int64)))
            {
                var key = "attributes." + item.Key;
                yield return new KeyValuePair<string, IExProperty>(key, new ExProperty(key, item.Value));
            }


            // PropertyDefinition
            foreach (var relDef in ifcRoot.IsDefinedBy)
            {
                if (relDef is IfcRelDefinesByProperties relDefinesByProperties)
                {

                    var psetDef = relDefinesByProperties.RelatingPropertyDefinition;

                    foreach (var property in ExtractPropertySet(psetDef))
                    {
                        yield return property;
                    }

                }

                if (relDef is IfcRelDefinesByType typedef)
                {
                    var type = typedef.RelatingType;
                    foreach (var property in GetAllProperties(type, "type"))
                    {
                        yield return property;
                    }
                }
            }


        }

        /// <summary>
        /// When prefix is given, it is added before every key, including the property set keys
        /// passed on to ExtractPropertySet. HasPropertySets may be null and then yields nothing.
        /// </summary>
        private IEnumerable<KeyValuePair<string, IExProperty>> GetAllProperties(IfcTypeObject ifcRoot, string prefix = null)
        {
            // attributes
            foreach (var item in ifcRoot.Attributes.Where(a => !(a.Value is Int64)))
            {
                var keyValue = "attributes." + item.Key;
                var name = keyValue;
                if (!string.IsNullOrEmpty(prefix))
                    name = prefix + "." + name;
                yield return new KeyValuePair<string, IExProperty>(name, new ExProperty(name, item.Value));
            }


            // PropertyDefinition
            if (ifcRoot.HasPropertySets != null)
                foreach (var psetDef in ifcRoot.HasPropertySets)
                {
                    foreach (var property in ExtractPropertySet(psetDef, prefix))
                    {
                        yield return property;
                    }
                }





        }


        /// <summary>
        /// From an IfcPropertySet only IfcPropertySingleValue entries are yielded, keyed like
        /// "propertySets.Pset_WallCommon.properties.FireRating". Other property kinds and other set
        /// definitions are skipped.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, IExProperty>> ExtractPropertySet(IfcPropertySetDefinition psetDef, string prefix = null)
        {
            if (psetDef is IfcPropertySet pset)
            {
                foreach (var property in pset.HasProperties)
                {
                    if (property is IfcPropertySingleValue isv)
                    {
                        var keyValue = string.Format("propertySets.{0}.properties.{1}", psetDef.Name, property.Name);
                        if (!string.IsNullOrEmpty(prefix))
                            keyValue = prefix + "." + keyValue;

                        yield return new KeyValuePair<string, IExProperty>(keyValue, new ExProperty(keyValue, isv.NominalValue));
                    }

                }
            }
            else if (psetDef is IfcElementQuantity elementQuantity)
            {
                // Use the quantities.

                foreach (var property in elementQuantity.Quantities)
                {
                    // Keys use the literal segment "quanteties", so lookups must match that exact
                    // spelling.
                    var keyValue = string.Format("quantitySets.{0}.quanteties.{1}", elementQuantity.Name, property.Name);
                    if (!string.IsNullOrEmpty(prefix))
                        keyValue = prefix + "." + keyValue;
                    // Only these five quantity kinds yield a value, and a missing Unit gives a
                    // null unit string through the null-conditional operator.
                    switch (property)
                    {
                        case IfcQuantityLength ql:
                            // LengthValue : IfcLengthMeasure;
                            yield return new KeyValuePair<string, IExProperty>(keyValue,
                                new ExProperty(keyValue, ql.LengthValue, ql.Unit?.UnitType.ToString()));
                            break;
                        case IfcQuantityArea qa:
                            yield return new KeyValuePair<string, IExProperty>(keyValue,
                                new ExProperty(keyValue, qa.AreaValue, qa.Unit?.UnitType.ToString()));
                            break;
                        case IfcQuantityVolume qv:
                            yield return new KeyValuePair<string, IExProperty>(keyValue,
                                new ExProperty(keyValue, qv.VolumeValue, qv.Unit?.UnitType.ToString()));
                            break;
                        case IfcQuantityCount qc:
                            yield return new KeyValuePair<string, IExProperty>(keyValue,
                                new ExProperty(keyValue, qc.CountValue, qc.Unit?.UnitType.ToString()));
                            break;
                        case IfcQuantityWeight qw:
                            yield return new KeyValuePair<string, IExProperty>(keyValue,
                                new ExProperty(keyValue, qw.WeightValue, qw.Unit?.UnitType.ToString()));
                            break;
                    }
                }

            }
        }



        /// <summary>
        /// Sends the header fields, the current local timestamp, the fixed preprocessor name "IFC
        /// ENGINE" and the schema name to the engine in one call.
        /// </summary>
        private void CreateHeader(string schema = "IFC2X3")
            {
                IfcEngine.SetSPFFHeader(
                    this.model,
                    this.Header.Description,
                    this.Header.LEVEL,
                    this.Header.FILE_NAME,
                    CreateTimeStamp(),
                    this.Header.AUTHOR,
                    this.Header.ORGANIZATION,
                    "IFC ENGINE",
                    this.Header.SYSTEM,
                    this.Header.AUTHRORIZATION,
                    schema);
            }

        /// <summary>
        /// Builds a local time in year-month-dayThh:mm:ss form with no offset. Every part after the
        /// year is padded to two digits, so a month of 3 becomes "03".
        /// </summary>
        static string CreateTimeStamp()
            {
                string retVal = DateTime.Now.Year.ToString();
                retVal += "-";
                retVal += DateTime.Now.Month.ToString("D2");
                retVal += "-";
                retVal += DateTime.Now.Day.ToString("D2");
                retVal += "T";
                retVal += DateTime.Now.Hour.ToString("D2");
                retVal += ":";
                retVal += DateTime.Now.Minute.ToString("D2");
                retVal += ":";
                retVal += DateTime.Now.Second.ToString("D2");

                return retVal;
            }
    }


}
