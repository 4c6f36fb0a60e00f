/*
 * Uploads files from the command line to a model store and then starts a server-side 3D conversion
 * of that model. Credentials, server and database come from the parsed arguments; logging in
 * yields the project that supplies the model store connection, the file pattern is expanded by
 * Glob, and each matching file is uploaded as a segment before the conversion is started. Each
 * failure is printed to standard error and returns exit code 1, and success returns 0. A separate
 * two-argument form skips all of this and runs a remote worker with the given URL instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ViewModel;
using Torvoza.Galtenix.Library;
using EvrevelViewerInterface;

namespace ModelStoreUpload
{
    public class Program {

        /// <summary>
        /// Glob pattern class collects files from a list of search patterns and split patterns
        /// </summary>
        public static class Glob
        {
            /// <summary>
            /// Concatenates the matches of each pattern in the given order without removing
            /// duplicates, so overlapping patterns list a file once per pattern.
            /// </summary>
            public static string[] GetFiles(string[] patterns)
            {
                List<string> list = new List<string>();
                foreach (string pattern in patterns)
                    list.AddRange(GetFiles(pattern));

                string[] retval = new string[list.Count];
                list.CopyTo(retval, 0);

                return retval;
            }

            public static string[] GetFiles(string patternlist)
            {
                List<string> list = new List<string>();

                // The string is split on characters that are invalid in paths, so one argument can
                // hold several patterns separated by such a character.
                foreach (string pattern in patternlist.Split(Path.GetInvalidPathChars()))    // Only way to separate the filenames
                {
                    // A pattern with no directory part, such as "*.ifc", is searched in the
                    // current working directory.
                    string dir = Path.GetDirectoryName(pattern);
                    if (string.IsNullOrEmpty(dir))
                        dir = Directory.GetCurrentDirectory();

                    // Only the file-name part may hold wildcards: "models\*.ifc" searches the full
                    // path of "models" with the pattern "*.ifc"; a directory that does not exist
                    // throws and ends in the catch in Main.
                    list.AddRange(Directory.GetFiles(Path.GetFullPath(dir), Path.GetFileName(pattern)));
                }

                string[] retval = new string[list.Count];
                list.CopyTo(retval, 0);

                return retval;
            }
            
        }

        /// <summary>
        /// Program entrypoint
        /// </summary>
        /// <param name="args"></param>
        /// <returns>0 if success</returns>
        public static int Main(string[] args) {
            try
            {
                // This check runs before argument parsing and needs exactly two arguments with the
                // first written exactly this way; any other form falls through to the upload path.
                if (args.Length == 2 && args[0] == "--type=conversionremote")
                {
                    string storageurl = args[1];
                    RemoteSegmentPostWorker.RunRemoteWorker(storageurl);
                    return 0;
                }

                // Missing options come back as null from the dictionary lookup, and an option
                // given without a value reads as "true".
                Arguments arguments = new Arguments(args);

                string username = arguments["username"];
                string password = arguments["password"];
                // --password=- reads the password as the first line of standard input, as the Revit
                // plug-in hands it over.
                if (password == "-")
                    password = new StreamReader(Console.OpenStandardInput(), System.Text.Encoding.UTF8).ReadLine();
                string server = arguments["server"];
                string database = arguments["database"];

                string filepattern = arguments["files"];
                
                // Every required option except the file pattern is checked here; the pattern is
                // only checked after a successful login.
                if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password) || string.IsNullOrEmpty(server) || string.IsNullOrEmpty(username) || string.IsNullOrEmpty(database))
                {
                    PrintUsage();
                    PrintError("Wrong parameters");
                    return 1;
                }
            
                LoginViewModel connection = new LoginViewModel("ModelServerUpload", new string[0])
                {
                    Username = username, 
                    Password = password, 
                    SelectedServer = server,
                    SelectedDatabase = database
                };

                // Login failure is detected through ErrorText being set, not through an exception.
                connection.PerformLogin(null);

                if (!string.IsNullOrEmpty(connection.ErrorText))
                {
                    PrintError("Error login to modelserver: " + connection.ErrorText);
                    return 1;
                }

                if (connection.Projects == null && connection.SelectedProject == null)
                {
                    PrintError("Unable to login - no projects in database");
                    return 1;
                }


                // An explicitly selected project wins; otherwise the first project in the list is
                // used.
                ProjectBase project = connection.SelectedProject ?? connection.Projects[0];

                Console.WriteLine($"Connected to project '{project.Name}', database '{project.DatabaseName}' on server '{project.ServerName}'");

                if (string.IsNullOrEmpty(filepattern))
                {
                    PrintUsage();
                    PrintError("No file pattern to uplaod");
                    return 1;
                }
                
                // Built from the logged-in project, so it can only be created after the login and
                // project selection above.
                EDMModelStoreConnectionParameters modelStoreConnectionParameters = new EDMModelStoreConnectionParameters(project);

                if (!modelStoreConnectionParameters.IsValid)
                {
                    PrintError("Database not properly set up for modelstore or you don't have modelstore permission");
                    return 1;
                }

                // This one model object is used both for every upload and for the conversion
                // started below.
                soltaDex.Model model = EdmSegmentHelper.GetConnection(modelStoreConnectionParameters);

                string[] ifcFiles = Glob.GetFiles(filepattern);
                if (ifcFiles.Length == 0)
                {
                    PrintError($"Files not found. No ifc files to upload found. Pattern: '{filepattern}'");
                    return 1;
                }

                Console.WriteLine($"Uploading {ifcFiles.Length} file(s) to model: '{model.ModelName}' ('{modelStoreConnectionParameters.HostName}:{modelStoreConnectionParameters.Port}')");

                string result = null;
                foreach (string ifcFile in ifcFiles)
                {
                    // The segment name is the file name without its extension, so
                    // "C:\data\Wall.ifc" becomes segment "Wall"; result is overwritten on each
                    // pass and printed per file.
                    EdmSegmentHelper.UploadIfcSegment(model, ifcFile, Path.GetFileNameWithoutExtension(ifcFile), "Model", out result);
                    Console.WriteLine(result);
                }

                Console.WriteLine("Done uploading file(s)");

                // The project connection is closed before the conversion starts; the conversion is
                // given the model object itself.
                project.Connection.Close();

                Console.WriteLine("Starting 3D convertion serverside");

                clsViewerWrapper worker = new clsViewerWrapper();
                worker.CurModel = new soltaDex.edmiCOM.RemoteQuery {ModelObject = model};
                // The handler is attached before the conversion is started so that its completion
                // event is printed.
                worker.ConversionFinished += RemoteWorkerOnConversionFinished;
                worker.GenerateWireFrame = clsViewerWrapper.WireFrame.None;
                worker.Generate3DModelAsync(true);

                Console.WriteLine("Done generating 3D");

                return 0;
            }
            catch (Exception e)
            {
                // Any exception from either mode, including the remote worker and uploads, ends
                // here with its message and stack trace on standard error and exit code 1.
                PrintError("Unknown Error: " + e.Message + Environment.NewLine + e.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// Print some help
        /// </summary>
        public static void PrintUsage()
        {
            Console.WriteLine($"ModelServer uploader - galteNix v.{Infrastructure.GaltenixInfo.GetFullVersion()}");
            Console.WriteLine(string.Empty);

            Console.WriteLine("Uploads a IFC files to galteNix model store. You have to have write permission to model store to use it.");
            Console.WriteLine("The files is uploaded to the default model and added as segments. If the segment exists, it will replace it.");

            Console.WriteLine("Usage:");
            Console.WriteLine("\t  --username=[username to galteNix]");
            Console.WriteLine("\t  --password=[password to galteNix] (- reads it as the first line of standard input)");
            Console.WriteLine("\t  --server=[galteNix server address]");
            Console.WriteLine("\t  --database=[galteNix database]");
            Console.WriteLine("\t  --files=[file or file pattern to upload]");
        }

        /// <summary>
        /// The status passed by the conversion is not inspected; the same message is printed either
        /// way.
        /// </summary>
        private static void RemoteWorkerOnConversionFinished(bool status)
        {
            Console.WriteLine("3D convertion finished");
        }

        private static void PrintError(string msg)
        {
            Console.Error.WriteLine(msg);
        }
    }
}
