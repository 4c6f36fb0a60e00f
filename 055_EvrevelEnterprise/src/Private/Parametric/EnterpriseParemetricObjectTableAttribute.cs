namespace Evrevel.Enterprise.Private.Parametric
{
    /// <summary>
    /// A parametric object table attribute for Enterprise.
    /// </summary>
    class EnterpriseParemetricObjectTableAttribute : EnterpriseParametricAttribute,
        ParametricObjectTableAttribute
    {
        /// <summary>
        /// Initializes an instance of the EnterpriseParemetricObjectTableAttribute.
        /// </summary>
        /// <param name="enterpriseInstance">The enterprise instance.</param>
        /// <param name="id">The identifier of the attribute.</param>
        public EnterpriseParemetricObjectTableAttribute(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id) { }

        /// <summary>
        /// Gets the length of the object table.
        /// </summary>
        public int Length
        {
            // Each read asks the native engine again rather than caching the size, and the native
            // result is cast to int.
            get { return (int)Native.Enterprise_Attribute_ParametricObjectHandleTable_Size(
                base.enterpriseInstance.VerifiedPtr, base.id); }
        }

        /// <summary>
        /// Returns the value of the parametric object table attribute.
        /// </summary>
        /// <returns>
        /// A ParametricObject array containing the parametric objects from the attribute.
        /// </returns>
        public ParametricObject[] GetValue()
        {
            ParametricObject[] objectTable = new ParametricObject[this.Length];

            for(int index = 0, length = this.Length; index < length; ++index)
            {
                // The factory wraps the native handle at each index in the managed type that
                // matches it, so array order follows the native table order.
                objectTable[index] = EnterpriseParametricObjectFactory.CreateParametricObject(
                    base.enterpriseInstance, Native.Enterprise_Attribute_ParametricObjectHandleTable_GetValueAt(
                    base.enterpriseInstance.VerifiedPtr, base.id, index));
            }

            // An empty list yields an empty array, never null.
            return objectTable;
        }
    }
}
