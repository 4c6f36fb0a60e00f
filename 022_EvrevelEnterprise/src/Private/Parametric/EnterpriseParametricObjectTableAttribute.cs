/*
 * Turns a native table of object handles into ParametricObject wrappers. Length narrows the native
 * size to int, and GetValue reads it once, then fetches handle i and passes it to
 * EnterpriseParametricObjectFactory.CreateParametricObject, keeping the native order in the
 * returned array.
 */
namespace Evrevel.Enterprise.Private.Parametric
{
    class EnterpriseParametricObjectTableAttribute : EnterpriseParametricAttribute, Enterprise.ParametricObjectTableAttribute
    {
        public EnterpriseParametricObjectTableAttribute(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }

        public int Length
		{
			get
			{
                return (int)Native.Enterprise_Attribute_ParametricObjectHandleTable_Size(enterpriseInstance.VerifiedPtr, id);
			}
		}

        public Enterprise.ParametricObject[] GetValue()
		{
            Enterprise.ParametricObject[] pos = new Enterprise.ParametricObject[this.Length];
            // The length is cached in l so the native size is asked for only twice per call, once
            // for the allocation and once here.
            for (int i = 0, l = this.Length; i < l; ++i)
            {
                pos[i] = Evrevel.Enterprise.Private.Parametric.EnterpriseParametricObjectFactory.CreateParametricObject(enterpriseInstance,
                                            Native.Enterprise_Attribute_ParametricObjectHandleTable_GetValueAt(enterpriseInstance.VerifiedPtr, id, i));
            }
            return pos;
		}
    }
}
