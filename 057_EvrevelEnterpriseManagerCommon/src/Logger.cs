using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Evrevel.Enterprise.Manager.Common
{
    /// <summary>
    /// Where the converter's log lines go.
    /// </summary>
    public interface ILogger
    {
        void Write(string line);
    }

    /// <summary>Writes log lines to the console.</summary>
    public class ConsoleLogger : ILogger
    {
        public void Write(string line)
        {
            Console.WriteLine(line);
        }
    }

    /// <summary>Writes log lines to a file, started empty when the logger is made.</summary>
    public class FileLogger : ILogger
    {
        private readonly string fileName;

        public FileLogger(string fileName)
        {
            this.fileName = fileName;
            File.WriteAllText(fileName, "");
        }

        public void Write(string line)
        {
            File.AppendAllText(fileName, line + Environment.NewLine);
        }
    }

    /// <summary>
    /// The converter's log: messages, warnings and errors, each line stamped with the time, go to
    /// the logger last set (the console until one is set).
    /// </summary>
    public static class Logger
    {
        private static ILogger logger = new ConsoleLogger();
        private static readonly object sync = new object();

        public static void SetLogger(ILogger newLogger)
        {
            lock (sync)
                logger = newLogger ?? new ConsoleLogger();
        }

        public static void Message(string format, params object[] args)
        {
            WriteLine("", format, args);
        }

        public static void Warning(string format, params object[] args)
        {
            WriteLine("Warning: ", format, args);
        }

        public static void Error(string format, params object[] args)
        {
            WriteLine("Error: ", format, args);
        }

        /// <summary>Writes the text as it is, with no time stamp (an empty text writes an empty line).</summary>
        public static void WriteLogFile(string text)
        {
            lock (sync)
                logger.Write(text);
        }

        public static void PrintVersionOS()
        {
            Message("OS version: {0}", Environment.OSVersion);
        }

        public static void PrintVersionOEM()
        {
            Assembly asm = Assembly.GetEntryAssembly() ?? typeof(Logger).Assembly;
            Message("Program version: {0} {1}", asm.GetName().Name, asm.GetName().Version);
        }

        /// <summary>
        /// Logs the version of the EDM client library beside this program; throws when it is absent.
        /// </summary>
        public static void PrintEDMVersion()
        {
            string dll = Path.Combine(Path.GetDirectoryName(typeof(Logger).Assembly.Location), "edmiExec.dll");
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(dll);
            Message("EDM version: {0}", info.FileVersion);
        }

        private static void WriteLine(string prefix, string format, object[] args)
        {
            string text = (args == null || args.Length == 0) ? format : string.Format(format, args);
            lock (sync)
                logger.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + prefix + text);
        }
    }
}
