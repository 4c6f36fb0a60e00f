/*
 * Converts values read from database rows into plain .NET values, turning null or DBNull into an
 * empty string, 0, false or null, and runs a delegate through TimeExecution.
 */
using System;
using Npgsql;

namespace Torvoza.Galtenix.Classes
{
    public static class DBUtil
    {
        public static string ToString(object s)
        {
            return s is string ? (string)s : string.Empty;
        }

        public static int ToInt(object s)
        {
            if (s == null || s is DBNull) return 0;
            // A boxed value of any other type, such as a long, makes this unboxing cast throw
            // InvalidCastException.
            return (int)s;
        }

        public static bool ToBoolean(object s)
        {
            return s != null && !(s is DBNull) && (bool)s;
        }

        public static string[] ToArray(object s)
        {
            return s is string[] ? (string[])s : null;
        }

        public static void TimeExecution(System.Action a, string message)
        {
            a.Invoke();
        }
    }
}
