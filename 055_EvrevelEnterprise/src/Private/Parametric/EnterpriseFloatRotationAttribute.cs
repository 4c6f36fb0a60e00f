/*
 * Moves a Rotation4 to and from a native rotation attribute as four floats.
 */
using System;

namespace Evrevel.Enterprise.Private.Parametric
{
	class EnterpriseFloatRotationAttribute : EnterpriseParametricAttribute, FloatRotationAttribute
	{
		public EnterpriseFloatRotationAttribute(EnterpriseInstance enterpriseInstance, int id)
			: base(enterpriseInstance, id)
		{
		}

		public Math.Rotation4 GetValue()
		{
			float[] data = new float[4];
			for (int i = 0; i < 4; i++)
			{
				data[i] = 0.0f;
			}
			// The native call fills data in X, Y, Z, R order, the same order SetValue writes.
			Native.Enterprise_Attribute_FloatRotation_GetValue(enterpriseInstance.VerifiedPtr, id, data);
			return new Math.Rotation4(data[0], data[1], data[2], data[3]);
		}
		public void SetValue(Math.Rotation4 value)
		{
			float[] data = new float[4] { value.X, value.Y, value.Z, value.R };
			Native.Enterprise_Attribute_FloatRotation_SetValue(enterpriseInstance.VerifiedPtr, id, data);
		}
	}
}
