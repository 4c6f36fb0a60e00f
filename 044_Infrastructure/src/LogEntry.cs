/*
 * Holds an immutable log record. Create formats the message first and then builds the entry,
 * stamping the UTC time at construction. The category is stored in both Source and Category, and
 * Time converts the stored UTC value to local time whenever it is read.
 */
using System;
using System.Globalization;

namespace Infrastructure
{
    //
    // Summary:
    //     Log 消息对象
    public sealed class LogEntry
    {
        #region  Class constructors

        private LogEntry(LogLevel logLevel, string category, string description)
        {
            Source = category;
            Category = category;
            // The timestamp is taken when Create runs, not when subscribers handle the entry.
            TimeUtc = DateTime.UtcNow;
            Level = logLevel;
            Description = description;
        }
        #endregion

        #region Class properties

        public string Description { get; }

        public string Source { get; }

        //
        // Summary:
        //     获取此日志的分类。通常是发起者的类名
        public string Category { get; }

        //
        // Summary:
        //     获取此日志产生(在UTC)的日期和时间
        public DateTime TimeUtc { get; }

        /// <summary>
        /// Converted on each read using the machine's current time zone settings.
        /// </summary>
        public DateTime Time => TimeUtc.ToLocalTime();

        //
        // Summary:
        //     获取此日志消息的日志等级
        public LogLevel Level { get; }
        #endregion

        #region Class methods

        //
        // Summary:
        //     创建该类的新实例
        //
        // Parameters:
        //   logLevel:
        //     日志等级
        //
        //   category:
        //     日志的分类。 通常是发起者的类名
        //
        //   format:
        //     Log 文本或格式
        //
        //   args:
        //     Log 格式参数
        //
        // Returns:
        //     Log 消息对象
        public static LogEntry Create(LogLevel logLevel, string category, object format, params object[] args)
        {
            string description = FormatString(format, args);
            return new LogEntry(logLevel, category, description);
        }

        private static string FormatString(object format, object[] args)
        {
            try
            {
                var name = Convert.ToString(format);
                // With no args the text is returned as is, so placeholders like "{0}" stay
                // literal. A null format yields an empty string via Convert.ToString.
                if (args == null || args.Length == 0)
                    return name;

                // Uses invariant culture, so a double 1.5 always renders as "1.5" whatever the
                // current culture is.
                return string.Format(CultureInfo.InvariantCulture, name, args);
            }
            catch (Exception ex)
            {
                // A malformed format, such as "{1}" with only one arg, throws a FormatException.
                // The description then becomes the format text followed by the exception message,
                // instead of the exception escaping Create.
                return $"{format}: {ex.Message}";
            }
        }
        #endregion
    }
}
