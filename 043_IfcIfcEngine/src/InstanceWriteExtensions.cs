/*
 * Writes attribute values of engine-backed instances by attribute name through the native SDAI
 * calls, tagging each value with the engine type code that matches its C# type. The SetValue
 * overloads, SetNullValue and SetAdbValue return the same instance so calls can be chained.
 * SetAdbValue wraps a typed value in an ADB whose type path names the defined type, and
 * CreateAggregate builds list attributes element by element and returns the aggregate id.
 */
using Ifc.Base;
using Ifc.Base.IfcClasses;
using System;
using System.Collections.Generic;
using System.Text;

namespace Ifc.IfcEngine
{
    internal static class InstanceWriteExtensions
    {
        public static T SetValue<T>(this T instance, string name, string value) where T : Instance
        {
            // Strings are sent as UTF-16 bytes from Encoding.Unicode; a null value makes GetBytes
            // throw before the engine is called.
            IfcEngine.sdaiPutAttrBN((int)instance.InstanceId, name, (int)Ifc.IfcEngine.iTypes.sdaiUNICODE, Encoding.Unicode.GetBytes(value));
            return instance;
        }
        public static T SetValue<T>(this T instance, string name, int value) where T : Instance
        {
            IfcEngine.sdaiPutAttrBN((int)instance.InstanceId, name, (int)Ifc.IfcEngine.iTypes.sdaiINTEGER, ref value);
            return instance;
        }
        public static T SetValue<T>(this T instance, string name, double value) where T : Instance
        {
            IfcEngine.sdaiPutAttrBN((int)instance.InstanceId, name, (int)Ifc.IfcEngine.iTypes.sdaiREAL, ref value);
            return instance;
        }
        public static T SetValue<T>(this T instance, string name, Enum value) where T : Instance
        {
            // The engine receives the enum member's name as text, for example ADDED, not its
            // numeric value.
            IfcEngine.sdaiPutAttrBN((int)instance.InstanceId, name, (int)Ifc.IfcEngine.iTypes.sdaiENUM, value.ToString());
            return instance;
        }
        public static T SetValue<T>(this T instance, string name, Instance value) where T : Instance
        {
            IfcEngine.sdaiPutAttrBN((int)instance.InstanceId, name, (int)Ifc.IfcEngine.iTypes.sdaiINSTANCE, (int)value.InstanceId);
            return instance;
        }
        public static T SetNullValue<T>(this T instance, string name) where T : Instance
        {
            // Passing an instance handle of zero is how this method leaves the attribute unset.
            IfcEngine.sdaiPutAttrBN((int)instance.InstanceId, name, (int)Ifc.IfcEngine.iTypes.sdaiINSTANCE, 0);
            return instance;
        }
        public static T SetAdbValue<T>(this T instance, string name, IValueStruct structValue) where T : Instance
        {
            int adb = 0;
            var val = structValue.GetRawValue();

            // Only int, double and bool get their own type codes, with bool sent as 1 or 0; any
            // other raw value, strings included, is sent as its ToString text in UTF-16.
            if (val is int ival)
            {
                adb = IfcEngine.sdaiCreateADB((int)(Ifc.IfcEngine.iTypes.sdaiINTEGER), ref ival);
            }
            else if (val is double dval)
            {
                adb = IfcEngine.sdaiCreateADB((int)(Ifc.IfcEngine.iTypes.sdaiREAL), ref dval);
            }
            else if (val is bool bval)
            {
                var bRes = bval ? 1 : 0;
                adb = IfcEngine.sdaiCreateADB((int)(Ifc.IfcEngine.iTypes.sdaiBOOLEAN), ref bRes);

            }
            else
            {
                adb = IfcEngine.sdaiCreateADB((int)(Ifc.IfcEngine.iTypes.sdaiUNICODE), Encoding.Unicode.GetBytes(val.ToString()));
            }

            // The type is read before the zero check so the error message can name it along with
            // the value and the instance.
            var structType = structValue.GetType();

            if (adb == 0) { throw new IfcEngineException(string.Format("Unable to create ADB component. AdbType: {0}. Value '{1}'. Instance: {2}", structType.Name, val, instance)); }

            // The type path is the struct's CLR name upper-cased, so a struct named IfcLabel gives
            // IFCLABEL; the struct's name alone decides which defined type is written.
            IfcEngine.sdaiPutADBTypePath(adb, 1, Encoding.UTF8.GetBytes(structType.Name.ToUpper()));
            IfcEngine.sdaiPutAttrBN((int)instance.InstanceId, name, (int)(Ifc.IfcEngine.iTypes.sdaiADB), adb);
            return instance;
        }
        public static Int32 CreateAggregate<T>(this T instance,string  name, IEnumerable<double> values) where T : Instance
        {
            // The aggregate is created as the named attribute of the instance before any element
            // is added, so an empty sequence leaves an empty aggregate.
            Int32 aggregateId = IfcEngine.sdaiCreateAggrBN( (int)instance.InstanceId,  Encoding.UTF8.GetBytes(name));

            foreach (var item in values)
            {
                // Copied to a local because the foreach iteration variable cannot be passed by
                // ref.
                double val = item;
                IfcEngine.sdaiAppend(aggregateId, (int)(Ifc.IfcEngine.iTypes.sdaiREAL), ref val);
            }

            return aggregateId;
        }

        public static int CreateAggregate<T>(this T instance, string name, IEnumerable<Instance> values) where T : Instance
        {
            Int32 aggregateId = IfcEngine.sdaiCreateAggrBN((int)instance.InstanceId, Encoding.UTF8.GetBytes(name));

            foreach (var item in values)
            {
                // Elements are appended as instance handles, in the order the sequence yields
                // them.
                IfcEngine.sdaiAppend(aggregateId, (int)(Ifc.IfcEngine.iTypes.sdaiINSTANCE), (int)item.InstanceId);
            }

            return aggregateId;
        }
    }
}
