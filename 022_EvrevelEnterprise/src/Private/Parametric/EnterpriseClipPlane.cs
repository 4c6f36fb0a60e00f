/*
 * Exposes the clip plane's four-component vector through the object's "Plane" attribute, which is
 * looked up by name on every get and set rather than held in a field.
 */
using Evrevel.Enterprise.Math;

namespace Evrevel.Enterprise.Private.Parametric
{
    class EnterpriseClipPlane : EnterpriseParametricObject, ClipPlane
    {
        public EnterpriseClipPlane(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {

        }

        /// <summary>
        /// There is no null check here: if the lookup returns null, the GetValue or SetValue call
        /// throws NullReferenceException. An attribute of another type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public Vec4 Plane
        {
            get
            {
                FloatVector4Attribute attribute = (FloatVector4Attribute)GetAttribute("Plane");
                return attribute.GetValue();
            }
            set
            {
                FloatVector4Attribute attribute = (FloatVector4Attribute)GetAttribute("Plane");
                attribute.SetValue(value);
            }
        }
    }
}
