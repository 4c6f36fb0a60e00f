/*
 * Turns a native attribute id into a managed wrapper bound to one EnterpriseInstance. The native
 * layer is asked for the attribute's type code, which is cast to
 * EnterpriseParametricAttributeType. A switch then picks the matching Enterprise*Attribute class,
 * and each is built from the same instance and id. Codes with no case fall back to the base
 * EnterpriseParametricAttribute, so the caller still gets a usable object.
 */
using System;

namespace Evrevel.Enterprise.Private.Parametric
{
    static class EnterpriseParametricAttributeFactory
    {
        public static ParametricAttribute CreateParametricAttribute(EnterpriseInstance enterpriseInstance, int id)
        {
            // An id of -1 returns null before any native call, so callers must handle null for
            // that input. Every other id produces a new, non-null wrapper.
            if (id == -1)
                return null;
            
            // VerifiedPtr supplies the instance's native handle. The returned integer is cast to
            // the enum without a range check, so an unknown code simply reaches the default
            // branch.
            EnterpriseParametricAttributeType type = (EnterpriseParametricAttributeType)Evrevel.Enterprise.Private.Native.Enterprise_Attribute_GetType(enterpriseInstance.VerifiedPtr, id);
            switch (type)
            {
                case EnterpriseParametricAttributeType.Bool:
                    return new EnterpriseBoolAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.Float:
                    return new EnterpriseFloatAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.FloatColor4:
                    return new EnterpriseColorAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.FloatRotation:
                    return new EnterpriseFloatRotationAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.FloatTable:
                    return new EnterpriseFloatTableAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.FloatVector:
                    return new EnterpriseFloatVectorAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.FloatVector4D:
                    return new EnterpriseFloatVector4Attribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.FloatVectorTable:
                    return new EnterpriseFloatVectorTableAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.Int:
                    return new EnterpriseIntAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.ParametricObject:
                    return new EnterpriseParametricObjectAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.ParametricObjectTable:
                    return new EnterpriseParametricObjectTableAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.String:
                    return new EnterpriseStringAttribute(enterpriseInstance, id);
                case EnterpriseParametricAttributeType.StringTable:
                    return new EnterpriseStringTableAttribute(enterpriseInstance, id);
                // Catches every code without a case above, including integers that match no
                // declared enum member.
                default:
                    return new EnterpriseParametricAttribute(enterpriseInstance, id);
            }
        }
    }
}
