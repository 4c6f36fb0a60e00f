/*
 * Routes log messages to subscribers of a static event. Each public overload turns its generic
 * argument into a Type, and the Type into a category string via FormatCategory. Categories listed
 * in a fixed filter are dropped; otherwise a LogEntry is built and WriteToLog is raised. When no
 * handler is attached, nothing is formatted. LogConsole also writes the text to the console.
 * Methods marked Conditional are removed at call sites when the TRACE or DEBUG symbol is not
 * defined.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Infrastructure
{
    public static class GaltenixLogger
    {
        #region Class variables
        /// <summary>
        /// Holds category names that are matched ordinally against the output of FormatCategory.
        /// Messages whose category is in this list are discarded by every logging path.
        /// </summary>
        private static readonly List<string> CategoryFilter;

        #endregion

        #region Class constructors

        static GaltenixLogger()
        {
             CategoryFilter = new List<string>
            {
                "WeakDelegate",
                "WeakEventBase"
            };

            // In debug builds this subscription makes WriteToLog non-null, so IsLoggingEnabled
            // then depends only on the category filter.
            if (GaltenixInfo.DebugBuild())
                WriteToLog += DebugWriteLine;
        }
        #endregion

        #region Class delegates
        public delegate void WriteToLogDelegate(LogEntry log);
        #endregion

        #region Class events
        /// <summary>
        /// Handlers run synchronously on the caller's thread, in the order they were added. An
        /// exception thrown by a handler propagates out of the logging call.
        /// </summary>
        public static event WriteToLogDelegate WriteToLog;
        #endregion

        #region Class methods

        public static void LogConsole<TCategory>(FormattableString format)
        {
            // The cast to object selects the params overload with an empty args array. LogEntry
            // then returns the rendered text without a second string.Format pass, so braces
            // produced by the interpolation stay literal.
            LogConsole<TCategory>((object) format);
        }

        [Conditional("TRACE")]
        public static void LogConsole<TCategory>(object format, params object[] args)
        {
            LogConsole(typeof(TCategory), format, args);
        }

        public static void LogConsole(Type categoryType, FormattableString format)
        {
            LogConsole(categoryType, (object)format);
        }

        [Conditional("TRACE")]
        public static void LogConsole(Type categoryType, object format, params object[] args)
        {
            // Unlike FormatAndWrite, this path also runs with no subscribers. Only the category
            // filter stops the console write. The format object is passed through unconverted for
            // LogEntry to render.
            string category = FormatCategory(categoryType);
            if (!IsCategoryEnabled(category))
                return;

            LogEntry logging = CreateLogEntry(LogLevel.Trace, category, format, args);
            WriteToLog?.Invoke(logging);

            Console.WriteLine(category + ": " + logging.Description);
        }

        [Conditional("DEBUG")]
        public static void LogDebugIf<TCategory>(bool condition, FormattableString format)
        {
        }

        [Conditional("DEBUG")]
        public static void LogDebugIf<TCategory>(bool condition, object format, params object[] args)
        {
        }

        [Conditional("DEBUG")]
        public static void LogDebug<TCategory>(FormattableString format)
        {
        }

        [Conditional("DEBUG")]
        public static void LogDebug<TCategory>(object format, params object[] args)
        {
        }

        [Conditional("DEBUG")]
        public static void LogDebug(Type categoryType, FormattableString format)
        {
        }

        [Conditional("DEBUG")]
        public static void LogDebug(Type categoryType, object format, params object[] args)
        {
            // Removed at call sites in builds without the DEBUG symbol; otherwise this follows the
            // same path as the other levels.
            string category = FormatCategory(categoryType);
            FormatAndWrite(LogLevel.Debug, category, format, args);
        }

        [Conditional("TRACE")]
        public static void LogTrace<TCategory>(FormattableString format)
        {
            LogTrace<TCategory>((object)format);
        }

        [Conditional("TRACE")]
        public static void LogTrace<TCategory>(object format, params object[] args)
        {
            LogTrace(typeof(TCategory), format, args);
        }

        [Conditional("TRACE")]
        public static void LogTrace(Type categoryType, FormattableString format)
        {
            LogTrace(categoryType, (object)format);
        }

        [Conditional("TRACE")]
        public static void LogTrace(Type categoryType, object format, params object[] args)
        {
            string category = FormatCategory(categoryType);
            // Because of the Conditional attribute, even the evaluation of the arguments
            // disappears when TRACE is not defined.
            FormatAndWrite(LogLevel.Trace, category, format, args);
        }

        public static void LogInformation<TCategory>(FormattableString format)
        {
            // A FormattableString argument binds to the object parameter, and the explicit empty
            // array keeps args from being null.
            LogInformation<TCategory>(format, new object[0]);
        }

        public static void LogInformation<TCategory>(object format, params object[] args)
        {
            LogInformation(typeof(TCategory), format, args);
        }

        public static void LogInformation(Type categoryType, FormattableString format)
        {
            LogInformation(categoryType, (object)format);
        }

        public static void LogInformation(Type categoryType, object format, params object[] args)
        {
            string category = FormatCategory(categoryType);
            FormatAndWrite(LogLevel.Information, category, format, args);
        }

        public static void LogWarning<TCategory>(FormattableString format)
        {
            LogWarning<TCategory>((object)format);
        }

        public static void LogWarning<TCategory>(object format, params object[] args)
        {
            LogWarning(typeof(TCategory), format, args);
        }

        public static void LogWarning(Type categoryType, FormattableString format)
        {
            LogWarning(categoryType, (object)format);
        }

        public static void LogWarning(Type categoryType, object format, params object[] args)
        {
            string category = FormatCategory(categoryType);
            FormatAndWrite(LogLevel.Warning, category, format, args);
        }

        public static void LogError<TCategory>(FormattableString format)
        {
            LogError<TCategory>((object)format);
        }

        public static void LogError<TCategory>(object format, params object[] args)
        {
            LogError(typeof(TCategory), format, args);
        }

        public static void LogError(Type categoryType, FormattableString format)
        {
            LogError(categoryType, (object)format);
        }

        public static void LogError(Type categoryType, object format, params object[] args)
        {
            string category = FormatCategory(categoryType);
            FormatAndWrite(LogLevel.Error, category, format, args);
        }

        public static void LogCritical<TCategory>(FormattableString format)
        {
            LogCritical<TCategory>((object)format);
        }

        public static void LogCritical<TCategory>(object format, params object[] args)
        {
            LogCritical(typeof(TCategory), format, args);
        }

        public static void LogCritical(Type categoryType, FormattableString format)
        {
            LogCritical(categoryType, (object)format);
        }

        public static void LogCritical(Type categoryType, object format, params object[] args)
        {
            string category = FormatCategory(categoryType);
            FormatAndWrite(LogLevel.Critical, category, format, args);
        }


        private static void DebugWriteLine(LogEntry log)
        {
        }

        private static void FormatAndWrite(LogLevel logLevel, string category, object format, params object[] args)
        {
            // The enabled check runs before CreateLogEntry, so with no subscribers neither
            // format.ToString nor string.Format runs. A null format would throw here, but only
            // once logging is enabled.
            if (IsLoggingEnabled(logLevel, category))
                WriteToLog?.Invoke(CreateLogEntry(logLevel, category, format.ToString(), args));
        }

        private static string FormatCategory(Type categoryType)
        {
            // An explicit LogCategoryAttribute wins. Because it is Inherited and looked up with
            // inherit set to true, an attribute on a base class also names its subclasses.
            LogCategoryAttribute attr = categoryType.GetTypeInfo().GetCustomAttributes(true)
                                              .OfType<LogCategoryAttribute>().FirstOrDefault();
            if (attr != null)
                return attr.CategoryName;

            if (!categoryType.IsGenericType)
                return categoryType.Name;

            try
            {
                string name = categoryType.Name;
                var sb = new StringBuilder(name.Length * 3);
                // Builds a readable generic name from the Name without its arity suffix. For
                // example, Dictionary<string,List<int>> has the name "Dictionary`2" and gives
                // "Dictionary<String,List<Int32>>", recursing into each type argument.
                int index = name.IndexOf('`');
                sb.Append(name, 0, index);
                sb.Append('<');
                bool first = true;
                foreach (Type genericArgument in categoryType.GetGenericArguments())
                {
                    if (!first)
                        sb.Append(',');

                    sb.Append(FormatCategory(genericArgument));
                    first = false;
                }

                sb.Append('>');
                return sb.ToString();
            }
            catch
            {
                // This is reached, for example, when a generic type's Name has no backtick
                // (IndexOf gives -1 and Append throws); the plain Name is then used.
                return categoryType.Name;
            }
        }

        private static bool IsLoggingEnabled(LogLevel logLevel, string category)
        {
            // Logging is enabled only when at least one handler is attached and the category is
            // not in the filter.
            return WriteToLog != null && IsCategoryEnabled(category);
        }

        private static bool IsCategoryEnabled(string category)
        {
            return !CategoryFilter.Contains(category, StringComparer.Ordinal);
        }

        private static LogEntry CreateLogEntry(LogLevel level, string category, object format, params object[] args)
        {
            return LogEntry.Create(level, category, format, args);
        }
        #endregion
    }
}
