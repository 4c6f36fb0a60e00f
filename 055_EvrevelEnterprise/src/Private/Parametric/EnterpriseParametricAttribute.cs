/*
 * Base wrapper for native attributes, which reads their type name and name as UTF-8 strings. Also
 * holds a Vec3 attribute wrapper that copies three floats to and from the native side.
 */
using System.Text;
using Evrevel.Enterprise.Math;

namespace Evrevel.Enterprise.Private.Parametric
{
	class EnterpriseParametricAttribute : BaseObject, ParametricAttribute
	{
		public EnterpriseParametricAttribute(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}

		/// <summary>
		/// Two-step native query: the first call, with a null buffer, reports only the size, and
		/// the second fills a buffer of that size. A size of 0 gives an empty string.
		/// </summary>
		public string GetTypeName()
		{
			byte[] typeName = null;
			int size = 0;
			Native.Enterprise_Attribute_GetTypeName(enterpriseInstance.VerifiedPtr, id, typeName, ref size);
			typeName = new byte[size];
			Native.Enterprise_Attribute_GetTypeName(enterpriseInstance.VerifiedPtr, id, typeName, ref size);
			return Encoding.UTF8.GetString(typeName);
		}
		public string GetName()
		{
			byte[] name = null;
			int size = 0;
			Native.Enterprise_Attribute_GetName(enterpriseInstance.VerifiedPtr, id, name, ref size);
			name = new byte[size];
			Native.Enterprise_Attribute_GetName(enterpriseInstance.VerifiedPtr, id, name, ref size);
			return Encoding.UTF8.GetString(name);
		}
	}

	class EnterpriseFloatVectorAttribute : EnterpriseParametricAttribute, FloatVectorAttribute
	{
		public EnterpriseFloatVectorAttribute(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}

		/// <summary>
		/// Returns a new Vec3 on each call, so changing it does not update the attribute; SetValue
		/// writes a value back.
		/// </summary>
		public Vec3 GetValue()
		{
			float[] data = new float[3];
			for (int i = 0; i < 3; i++)
			{
				data[i] = 0.0f;
			}
			Native.Enterprise_Attribute_FloatVector_GetValue(enterpriseInstance.VerifiedPtr, id, data);
			return new Vec3(data[0], data[1], data[2]);
		}
		public void SetValue(Vec3 value)
		{
			float[] data = new float[3] { value.X, value.Y, value.Z };
			Native.Enterprise_Attribute_FloatVector_SetValue(enterpriseInstance.VerifiedPtr, id, data);
		}
	}
}
