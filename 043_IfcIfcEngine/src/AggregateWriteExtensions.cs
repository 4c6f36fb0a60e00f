using System;
using Ifc.Base;
using Ifc.Base.IfcClasses;
using Ifc.IfcEngine;

namespace Ifc.Base.Extensions
{
    /// <summary>
    /// Appends one member to an aggregate that the engine already holds (made by CreateAggregate);
    /// instances go by their id, numbers as engine reals, value structs by their raw value.
    /// </summary>
    public static class AggregateWriteExtensions
    {
        public static void AppendAggregateValue(this IAggregate aggregate, object member)
        {
            if (member is IValueStruct valueStruct)
                member = valueStruct.GetRawValue();

            var aggregateId = (int)aggregate.InstanceId;
            switch (member)
            {
                case IInstance instance:
                    Ifc.IfcEngine.IfcEngine.sdaiAppend(aggregateId, (int)iTypes.sdaiINSTANCE, (int)instance.InstanceId);
                    break;
                case double doubleValue:
                    Ifc.IfcEngine.IfcEngine.sdaiAppend(aggregateId, (int)iTypes.sdaiREAL, ref doubleValue);
                    break;
                default:
                    throw new IfcEngineException(string.Format("Unsupported datatype to append to aggregate {0}: {1}", aggregateId, member?.GetType()));
            }
        }
    }
}
