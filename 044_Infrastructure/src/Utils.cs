/*
 * Static helpers that shallow-clone and compare object arrays, cast arrays to typed lists, and
 * hash strings to hex MD5 text. They also convert loosely typed values, such as database fields,
 * to a target type, with a variant that returns the default on conversion errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using Infrastructure.Helpers;

namespace Infrastructure
{
    public static class Utils
    {
        public static object[] CloneObjectArray(IList<object> original)
        {
            object[] newArray = new object[original.Count];
            for (int i = 0; i < original.Count; i++)
            {
                object o = original[i];
                // Only values whose runtime type is exactly object[] are cloned recursively; other
                // arrays and objects are shared by reference.
                if (o != null && o.GetType() == typeof(object[]))
                    newArray[i] = CloneObjectArray((object[])o);
                else
                    newArray[i] = o;
            }

            return newArray;
        }

        public static bool CompareObjectArrays(object[] oa1, object[] oa2)
        {
            if (oa1.Length != oa2.Length)
                return false;
            for (int i = 0; i < oa1.Length; i++)
                if (!object.Equals(oa1[i], oa2[i]))
                    return (false);
            return (true);
        }

        public static List<T> ObjectArrayToList<T>(object[] source)
        {
            if (source == null || source.Length == 0)
            {
                return new List<T>();
            }

            // Cast throws InvalidCastException when an element is not a T.
            return source.Cast<T>().ToList();
        }

        public static string MD5(string input)
        {
            // byte array representation of that string
            byte[] transitionFileContentByteArray;
            using (MD5 md5Hash = MD5Helper.Create())
            {
                transitionFileContentByteArray = md5Hash.ComputeHash(Encoding.Default.GetBytes(input));
            }

            // need to convert byte array back to string
            StringBuilder stringBuilder = new StringBuilder();
            foreach (byte aByte in transitionFileContentByteArray)
            {
                // Two lowercase hex digits per byte give a 32-character string for the 16-byte
                // hash.
                stringBuilder.Append(aByte.ToString("x2"));
            }

            return stringBuilder.ToString();
        }

        public static string UsernameAndPasswordMd5(string username, string password)
        {
            // The password comes first: password "pw" and username "bob" hash the text "pwbob".
            return MD5(password + username);
        }

        /// <summary>The size of a folder and its subfolders in bytes (the older callers' name of FileSystemHelper.GetDirectorySize).</summary>
        public static double GetDirectorySize(string directory) => FileSystemHelper.GetDirectorySize(directory);

        /// <summary>The size in the nearest unit (the older callers' name of FileSystemHelper.FormatByteSize).</summary>
        public static string FormatByteSize(double fileSize) => FileSystemHelper.FormatByteSize(fileSize);

        #region ConvertTo

        public static TType ConvertTo<TType>(object value)
        {
            // DBNull is treated like null, so a database null becomes default(TType), for example
            // 0 for int or null for int?.
            if (value == null || value == DBNull.Value)
                return default(TType);

            Type type = typeof(TType);
            Type underlyingType = Nullable.GetUnderlyingType(typeof(TType));

            // For a Nullable target the underlying type is used, so ConvertTo<int?>("5") converts
            // "5" to the int 5 and then casts it to int?.
            return (TType)Convert.ChangeType(value, underlyingType ?? type);
        }

        public static TType ConvertToOrDefault<TType>(object value)
        {
            try
            {
                return ConvertTo<TType>(value);
            }
            catch (Exception exc) when
                (exc is InvalidCastException
                || exc is FormatException
                || exc is OverflowException
                || exc is ArgumentNullException)
            {
                return default(TType);
            }
        }

        #endregion
    }
}
