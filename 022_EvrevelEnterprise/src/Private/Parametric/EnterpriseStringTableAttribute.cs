/*
 * Moves a string table between managed arrays and the native side as UTF-8 bytes. Each read asks
 * the native side for one element's size, fills a CoTaskMem buffer of that size, copies out all
 * but the last byte and frees the buffer before the next element. Writing clears the table,
 * resizes it to the new count and then sets each index in order, so the native table ends with
 * exactly as many entries as the given array.
 */
using System;
using System.Runtime.InteropServices;

namespace Evrevel.Enterprise.Private.Parametric
{
	internal class EnterpriseStringTableAttribute : EnterpriseParametricAttribute, Evrevel.Enterprise.StringTableAttribute
    {
        public EnterpriseStringTableAttribute(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }

        public int Length
        {
            get
            {
                return Native.Enterprise_Attribute_StringTable_Size(enterpriseInstance.VerifiedPtr, id);
            }
        }

        public string[] GetValue()
        {
            // Get each value of STRING_ARRAY from native.
            string[] val = new string[this.Length];
            for (int i = 0; i < val.Length; ++i)
            {
                // A one-element array carries the length in and out of the native call.
                int[] len = new int[1];
                len[0] = 0;
                // Passing IntPtr.Zero here only retrieves the size of element i, which the next
                // call needs for the buffer.
                Native.Enterprise_Attribute_StringTable_GetValueAt(enterpriseInstance.VerifiedPtr, id, i, IntPtr.Zero, len);

                // Allocate to receive str from native.
                IntPtr str_ptr = Marshal.AllocCoTaskMem(len[0]);
                Native.Enterprise_Attribute_StringTable_GetValueAt(enterpriseInstance.VerifiedPtr, id, i, str_ptr, len);
                // A reported length of 0 leaves val[i] as null instead of an empty string.
                if (len[0] != 0)
                {
                    // Set value to array of STRING_ARRAY value.
                    byte[] str_bytes = new byte[len[0] - 1];
                    Marshal.Copy(str_ptr, str_bytes, 0, len[0] - 1);
                    val[i] = System.Text.Encoding.UTF8.GetString(str_bytes);
                }

                // Free receive buffer.
                Marshal.FreeCoTaskMem(str_ptr);
            }
            // Return array of STRING_ARRAY.
            return val;
        }

        /// <summary>
        /// Clear runs before value.Length is read, so a null array throws NullReferenceException
        /// after the table has already been emptied; an empty array leaves the table at size 0.
        /// </summary>
        public void SetValue(string[] value)
        {
            // Clear a STRING_ARRAY value.
            Native.Enterprise_Attribute_StringTable_Clear(enterpriseInstance.VerifiedPtr, id);
            // Resize a STRING_ARRAY value.
            Native.Enterprise_Attribute_StringTable_Resize(enterpriseInstance.VerifiedPtr, id, (uint)value.Length);

            // Throw values to native.
            for (int i = 0; i < value.Length; ++i)
            {
                // A null element throws ArgumentNullException here, leaving the elements before it
                // written and the rest unset.
                byte[] str_bytes = System.Text.Encoding.UTF8.GetBytes(value[i]);
                Native.Enterprise_Attribute_StringTable_SetValueAt(enterpriseInstance.VerifiedPtr, id, i, str_bytes);
            }
        }
    }
}
