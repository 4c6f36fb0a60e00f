/*
 * Clip plane wrapper whose Plane is stored as a four-component vector in the Plane attribute. Both
 * accessors assume that attribute exists.
 */
using Evrevel.Enterprise.Math;

namespace Evrevel.Enterprise.Private.Parametric
{
	class EnterpriseClipPlane : EnterpriseParametricObject, ClipPlane
	{
		public EnterpriseClipPlane(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}

		public Vec4 Plane
		{
			get
			{
				FloatVector4Attribute planeAttribute = (FloatVector4Attribute)GetAttribute("Plane");
				return planeAttribute.GetValue();
			}
			set
			{
				FloatVector4Attribute planeAttribute = (FloatVector4Attribute)GetAttribute("Plane");
				planeAttribute.SetValue(value);
			}
		}
	}
}
