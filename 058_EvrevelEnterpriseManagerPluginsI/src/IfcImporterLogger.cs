/*
 * Reads the native loader's message list for one loader instance and turns it into managed
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Evrevel.Enterprise.Manager.Plugins.Ifc
{
    internal class IfcImporterLogger
    {
        private IntPtr loaderInstance;

        public string[] Messages
        {
            // Each read queries the native side afresh: count first, then one call per index, so
            // the array is a snapshot at that moment.
            get
            {
                List<string> retVal = new List<string>();

                int messageCount = GetMessageCount();
                for (int i = 0; i < messageCount; i++)
                {
                    retVal.Add(GetMessageString(i));
                }

                return retVal.ToArray();
            }
        }

        public IfcImporterLogger(IntPtr loaderInstance)
        {
            this.loaderInstance = loaderInstance;
        }

        private int GetMessageCount()
        {
            return IfcImporterNative.MessageCount(loaderInstance);
        }

        private string GetMessageString(int index)
        {
            string messageString = string.Empty;

            IntPtr messagePtr = IfcImporterNative.MessageAtIndex(loaderInstance, index);
            // A null native message becomes an empty string, keeping the array the same length as
            // the count.
            if (messagePtr != IntPtr.Zero)
            {
                messageString = Marshal.PtrToStringAnsi(messagePtr);
            }

            return messageString;
        }


    }
}
