/*
 * Reads and writes a native table of strings as a managed string array, moving each entry as UTF-8
 * bytes and asking the native side for each entry's size before it copies that entry.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Evrevel.Enterprise.Private.Parametric
{
    class EnterpriseStringTableAttribute : EnterpriseParametricAttribute, StringTableAttribute
    {
        public EnterpriseStringTableAttribute(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }

        public int Length
        {
            get
            {
                return Native.Enterprise_Attribute_StringTable_Size(enterpriseInstance.VerifiedPtr, id);
            }
        }


        public string[] GetValue()
        {
            // Length is read once per call to size the array; any entry that is not filled in
            // stays null.
            string[] value = new string[Length];
            for(int i = 0; i < value.Length; i++)
            {
                int[] length = new int[1];
                length[0] = 0;
                // This first call passes a null pointer only to learn the entry's byte length.
                Native.Enterprise_Attribute_StringTable_GetValueAt(enterpriseInstance.VerifiedPtr, id, i, IntPtr.Zero, length);
                
                IntPtr buffer = Marshal.AllocCoTaskMem(length[0]);
                Native.Enterprise_Attribute_StringTable_GetValueAt(enterpriseInstance.VerifiedPtr, id, i, buffer, length);

                if (length[0] != 0)
                {
                    // The last byte of the reported length is dropped, so a length of 6 copies and
                    // decodes 5 bytes. A length of 0 skips decoding and leaves the entry null.
                    byte[] temp = new byte[length[0] - 1];
                    Marshal.Copy(buffer, temp, 0, length[0] - 1);
                    value[i] = Encoding.UTF8.GetString(temp);
                }

                Marshal.FreeCoTaskMem(buffer);
            }

            return value;
        }

        public void SetValue(string[] value)
        {
            // Clearing before resizing leaves no earlier entry behind, and each slot is then
            // written in index order.
            Native.Enterprise_Attribute_StringTable_Clear(enterpriseInstance.VerifiedPtr, id);
            Native.Enterprise_Attribute_StringTable_Resize(enterpriseInstance.VerifiedPtr, id, (uint)value.Length);

            for (int i = 0; i < value.Length; i++)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(value[i]);
                Native.Enterprise_Attribute_StringTable_SetValueAt(enterpriseInstance.VerifiedPtr, id, i, bytes);
            }
        }
    }
}
