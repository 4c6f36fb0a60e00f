/*
 * Maps a native attribute id to the matching managed wrapper: -1 yields null, otherwise the native
 * side is asked for the attribute's type code and a switch picks the wrapper class that reads and
 * writes that kind of value. Every wrapper is built from the same instance and id, so the returned
 * object is a view onto native state rather than a copy of it.
 */
using System;

namespace Evrevel.Enterprise.Private.Parametric
{
    static class EnterpriseParametricAttributeFactory
    {
        public static ParametricAttribute CreateParametricAttribute(EnterpriseInstance enterpriseInstance, int id)
        {
            // An id of -1 means no attribute, so callers get null instead of a wrapper.
            if (id == -1)
            {
                return null;
            }

            // The integer from the native call is cast straight to the enum; a code with no named
            // member still casts and then falls through to the default case.
            EnterpriseParametricAttributeType type =
                (EnterpriseParametricAttributeType)Native.Enterprise_Attribute_GetType(enterpriseInstance.VerifiedPtr, id);


            switch (type)
            {
                case EnterpriseParametricAttributeType.Float:
                    return new EnterpriseFloatAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.Bool:
                    return new EnterpriseBoolAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.FloatVector:
                    return new EnterpriseFloatVectorAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.FloatTable:
                    return new EnterpriseFloatTableAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.Int:
                    return new EnterpriseIntAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.FloatColor4:
                    return new EnterpriseColorAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.FloatRotation:
                    return new EnterpriseFloatRotationAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.FloatVector4D:
                    return new EnterpriseFloatVector4Attribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.FloatVectorTable:
                    return new EnterpriseFloatVectorTableAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.ParametricObject:
                    return new EnterpriseParametricObjectAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.ParametricObjectTable:
                    return new EnterpriseParemetricObjectTableAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.String:
                    return new EnterpriseStringAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.StringTable:
                    return new EnterpriseStringTableAttribute(enterpriseInstance, id);
                // Unrecognised types still get a plain EnterpriseParametricAttribute, so the
                // result is non-null for every id other than -1.
                default:
                    return new EnterpriseParametricAttribute(enterpriseInstance, id);
            }
        }
    }
}
