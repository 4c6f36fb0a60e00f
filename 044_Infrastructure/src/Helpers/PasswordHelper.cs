using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Infrastructure.Helpers
{
    /// <summary>
    /// Reads the text of a SecureString, for the connection string and the password hash.
    /// </summary>
    public static class PasswordHelper
    {
        public static string ConvertToUnsecureString(SecureString securePassword)
        {
            var unmanagedString = IntPtr.Zero;
            try
            {
                unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(securePassword);
                return Marshal.PtrToStringUni(unmanagedString);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
        }
    }
}
