/*
 * Exposes a read-only table of three-float vectors. Length asks the native side on each access,
 * and GetValue reads every vector one component at a time; there is no SetValue.
 */
using Evrevel.Enterprise.Math;

namespace Evrevel.Enterprise.Private.Parametric
{
    class EnterpriseFloatVectorTableAttribute : EnterpriseParametricAttribute, Enterprise.FloatVectorTableAttribute
    {
        public EnterpriseFloatVectorTableAttribute(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }

		/// <summary>
		/// Number of values.
		/// </summary>
		public int Length
		{
			get
			{
                return Native.Enterprise_Attribute_FloatVectorTable_Size(enterpriseInstance.VerifiedPtr, id);
			}
		}

        /// <summary>
        /// Length is queried again on each loop test, so two vectors cost four size calls plus six
        /// component calls; the result holds a snapshot rather than a live view.
        /// </summary>
        public Vec3[] GetValue()
		{
			Vec3[] vecs = new Vec3[this.Length];
			for (int i = 0; i < this.Length; ++i)
			{
				vecs[i] = new Vec3();
				for (int j = 0; j < 3; j++)
				{
                    vecs[i][j] = Native.Enterprise_Attribute_FloatVectorTable_GetValueAt(enterpriseInstance.VerifiedPtr, id, i, j);
				}
			}
			return vecs;
		}
    }
}
