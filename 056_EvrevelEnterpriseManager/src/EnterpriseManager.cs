using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

using Evrevel.Enterprise.Manager.Common;


namespace Evrevel.Enterprise.Manager
{
    /// <summary>
    /// The public entry point. Call SetDeveloperKey before Convert, or the conversion fails its
    /// licence check.
    /// </summary>
    public class EnterpriseManager
    {
        private Converter converter;
        private StreamingInterface _streaming;

        /// <summary> 
        /// Default declaration to obtain a short path from a long path. 
        /// </summary> 
        [DllImport("kernel32.dll", SetLastError=true, CharSet=CharSet.Auto)]
        private static extern uint GetShortPathName(
            [MarshalAs(UnmanagedType.LPTStr)] string lpszLongPath,
            [MarshalAs(UnmanagedType.LPTStr)] StringBuilder
            lpszShortPath,
            uint cchBuffer);

        internal string DeveloperName { get { return this.developerName; } }
        internal string DeveloperKey { get { return this.developerKey; } }

        protected string developerName = "";
        protected string developerKey = "";
        private string logFile = "";

        public EnterpriseManager()
        {
            Logger.SetLogger(new ConsoleLogger());
            _streaming = new StreamingControllercs();
        }

        /// <summary>
        /// Logs to a file. Delete existing file and start a new log when called.
        /// </summary>
        /// <param name="fileName">The pathname of the log file to write to.</param>
        public void SetLogFile(string fileName)
        {
            uint bufferSize = 1024;
            StringBuilder shortPathNameBuffer = new StringBuilder((int)bufferSize);
            GetShortPathName(fileName, shortPathNameBuffer, bufferSize);

            // The comparison ignores case, so setting the same file again with a different case
            // neither resets it nor reopens it.
            if(String.Compare(fileName, logFile, true) != 0)
            {
                logFile = fileName;
                // An empty write is made to the old logger before the switch.
                Evrevel.Enterprise.Manager.Common.Logger.WriteLogFile("");

                // An empty file name switches logging back to the console.
                if(logFile.Length > 0)
                    Evrevel.Enterprise.Manager.Common.Logger.SetLogger(new Evrevel.Enterprise.Manager.Common.FileLogger(logFile));
                else
                    Evrevel.Enterprise.Manager.Common.Logger.SetLogger(new Evrevel.Enterprise.Manager.Common.ConsoleLogger());
            }
        }

        public void SetDeveloperKey(string developerName, string developerKey)
        {
            this.developerName = developerName;
            this.developerKey = StringUtilities.RemoveWhitespace(developerKey);
        }

        public Source NewSource(string sourcePath)
        {
            Source result = new Source(sourcePath);
            return result;
        }

        /// <summary>
        /// Creates a new source instance based on a path to an source file and a source database config.
        /// 
        /// </summary>
        /// <param name="sourcePath">The path to the source file.</param>
        /// <param name="databaseConfiguration">The database configuration.</param>
        /// <returns>An instance of Source.</returns>
        public Source NewSource(string sourcePath, DatabaseConfiguration databaseConfiguration)
        {
            // The configuration decides which Source subclass is created, and with it which
            // Converter runs.
            return databaseConfiguration.CreateSource(sourcePath);
        }

        /// <summary>
        /// Creates a new target instance based on a target name and a target directory.
        /// 
        /// Creates the target directory if it is not already there.
        /// Be aware that the target name should not have an extension already.
        /// The extension ".omx" will be added to the target name as appropriate.
        /// </summary>
        /// <param name="targetName">The name of the target. Should not have an extension already.</param>
        /// <param name="targetDirectory">The directory of the target.</param>
        /// <returns>An instance of Target or null if an exeption was catched.</returns>
        public Target NewTarget(string targetName, string targetDirectory)
        {
            Target result = null;
            // Only IOException is caught; other errors, such as lack of access, reach the caller.
            try
            {    
                result = new Target(targetName, targetDirectory);
            }
            catch (IOException e) 
            {
                Logger.Message("Error initializing target ( " + Path.Combine(targetDirectory, targetName) + "). Exeption:" + e + "\n");
            }
            
            return result;
        }

        /// <summary>
        /// Converts a source into OMX.
        /// </summary>
        /// <param name="source">Retrieved from NewSource().</param>
        /// <param name="target">Retrieved from NewTarget().</param>
        /// <returns>Result.Success, Result.InvalidLicense or Result.Failure.</returns>
        public Result Convert(Source source, Target target)
        {
            Logger.Message("Source parameters: ");
             Logger.Message("    StoreMapping: " + (source.StoreMapping ? "true" : "false"));
             Logger.Message("    GenerateWireframe: " + (source.GenerateWireframe == Wireframe.All ? "All" : (source.GenerateWireframe == Wireframe.SpacesOnly ? "Space only" : "None")));
             Logger.Message("    ExportWireframeForFailed: " + (source.ExportWireframeForFailed ? "true" : "false"));
             Logger.Message("    UseEvrevelTextures: " + (source.UseEvrevelTextures ? "true" : "false"));
             Logger.Message("    TexturesURL: " + source.TexturesURL);
             Logger.Message("    ExportOMXFile: " + (source.ExportOMXFile ? "true" : "false"));
             Logger.Message("    FulLog: " + (source.FulLog ? "true" : "false"));

            // A new converter is made for every call, and the field keeps only the most recent
            // one.
            converter = source.CreateConverter(target);
            converter.SetDeveloperKey(developerName, developerKey);


            DateTime curTime = DateTime.Now;
            Result res = converter.Convert();
            TimeSpan ts = DateTime.Now - curTime;

            //update long name
            string shortOutputPath = Path.Combine(target.Directory, target.Name) + ".omx";
            // Uses the same target name with ".omx" appended, so a name that already ends in
            // ".omx" ends up with it twice.
            string longOutputPath = Path.Combine(target.LongDirectory, target.LongName) + ".omx";
            try
            {
                File.Move(shortOutputPath, longOutputPath);
            }
            catch (System.IO.IOException e)
            {
                Logger.Message("Rename from short file name (" + shortOutputPath + ") to long file name ("+ longOutputPath + "fault exept:" + e);
            }

            Logger.Message("Time passed: " + ts.ToString());
            return res;
        }

        public StreamingInterface Streaming
        {
            get { return _streaming;}
        }
    }
}
