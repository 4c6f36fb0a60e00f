/*
 * Exports the active Revit document to an IFC file in a temp folder and uploads it with the
 * ModelStoreUpload.exe tool that sits beside the plugin assembly. Before exporting, it checks
 * model store rights, the project's model store connection parameters and the room and article
 * attribute configurations, then asks the user to confirm. The uploader gets user, server,
 * database and file on its command line and the password on standard input. Its exit code picks
 * the success or failure dialog, and the temp file is deleted afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Frontend.WPF.Dialogs;
using Infrastructure.Framework.Configuration;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Configuration;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.Revit.Wrappers;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class UploadIfcCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            if (data.Document == null)
            {
                return Result.Failed;
            }

            // A ModelStoreRights value above 1 refuses the upload: 2 is refused, while 0 or 1
            // passes.
            if (ProjectBase.CurrentInstance.CurrentUser.ModelStoreRights > 1)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_YOU_DONT_HAVE_THE_NECESSARY_PERMISSIONS_TO_UPLOAD_FILES_TO_MODEL_SERVER"));
                return Result.Failed;
            }

            EDMModelStoreConnectionParameters edmModelStoreParameters = new EDMModelStoreConnectionParameters(ProjectBase.CurrentInstance);

            if (!edmModelStoreParameters.IsValid)
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_MODEL_STORE_IS_NOT_SET_UP_FOR_THIS_PROJECT"));
                return Result.Failed;
            }

            string message;

            if (!VerifyConfig(data, out message))
            {
                TaskDialog taskDialog = new TaskDialog(Language.Language.GetLang("LANG_ERROR"))
                {
                    CommonButtons = TaskDialogCommonButtons.Close,
                    TitleAutoPrefix = false,
                    MainInstruction = Language.Language.GetLang("LANG_UNABLE_TO_UPLOAD_IFC_TO_GALTENIX_MODEL_SERVER"),
                    MainIcon = TaskDialogIcon.TaskDialogIconError,
                    MainContent = message
                };

                taskDialog.Show();

                return Result.Failed;
            }

            TaskDialog dialog = new TaskDialog(Language.Language.GetLang("LANG_CONTINUE_QUESTION"))
            {
                CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No,
                TitleAutoPrefix = false,
                MainInstruction = Language.Language.GetLang("LANG_UPLOAD_IFC_TO_GALTENIX_MODEL_SERVER"),
                MainIcon = TaskDialogIcon.TaskDialogIconNone,
                MainContent = string.Format(Language.Language.GetLang("LANG_THIS_WILL_EXPORT_THE_CURRENT_REVIT_MODEL_TO_IFC_AND_UPLOAD"), edmModelStoreParameters.SelectModel)
            };

            // Declining ends the command with Succeeded and exports nothing.
            if (dialog.Show() == TaskDialogResult.No)
            {
                return Result.Succeeded;
            }

            ProgressDialog progressDialog = new ProgressDialog(Language.Language.GetLang("LANG_EXPORTING_IFC_TO_GALTENIX"))
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };

            progressDialog.SetProgressText(Language.Language.GetLang("LANG_EXPORTING_IFC_FROM_REVIT"));

            OwnerHelper.SetOwnerFromProcess(progressDialog);

            progressDialog.Show();

            // The file name is the document title plus .ifc, so a document titled Tower gives
            // Tower.ifc. Export writes that name into the same temp folder, so filePath points at
            // the exported file.
            string fileName = data.Document.Title + ".ifc";

            string filePath = Path.Combine(Infrastructure.FileSystem.FileSystemHelper.GetdPrisatraTempPath(), fileName);
            Transaction transaction = new Transaction(data.Document);

            // The export runs inside this transaction, which is committed only after the export
            // returns. If the transaction cannot start, the progress dialog is closed and the
            // command fails.
            if (transaction.Start("Export IFC to galteNix") == TransactionStatus.Started)
            {
                try
                {
                    data.Document.Export(Infrastructure.FileSystem.FileSystemHelper.GetdPrisatraTempPath(), fileName, new IFCExportOptions { ExportBaseQuantities = true });
                }
                catch (Exception ex)
                {
                    // On an export failure, the progress dialog is closed, the exception text is
                    // shown and the command fails without committing.
                    progressDialog.Close();

                    TaskDialog taskDialog = new TaskDialog(Language.Language.GetLang("LANG_EXPORTING_IFC_TO_GALTENIX"))
                    {
                        MainInstruction = Language.Language.GetLang("LANG_ERROR_EXPORTING_FROM_REVIT"),
                        MainContent = ex.Message,
                    };

                    taskDialog.Show();

                    return Result.Failed;
                }
            }
            else
            {
                progressDialog.Close();

                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_UNABLE_TO_START_EXPORT"));
                return Result.Failed;
            }

            transaction.Commit();

            // Every value is escaped and wrapped in double quotes, so spaces or quotes in a
            // name or path stay inside one argument.
            string arguments = string.Format("--username=\"{0}\" --password=- --server=\"{1}\" --database=\"{2}\" --files=\"{3}\"",
                      EscapeArgument(ProjectBase.CurrentInstance.CurrentUser.UserName), EscapeArgument(ProjectBase.CurrentInstance.ServerName), EscapeArgument(ProjectBase.CurrentInstance.DatabaseName), EscapeArgument(filePath));

            progressDialog.SetProgressText(Language.Language.GetLang("LANG_UPLOADING_TO_MODEL_SERVER"));

            // The uploader is looked up next to the assembly that contains GaltenixRevitPlugin. A
            // null directory becomes an empty string so Path.Combine still gets a value.
            string path = Path.GetDirectoryName(Assembly.GetAssembly(typeof(GaltenixRevitPlugin)).Location) ?? string.Empty;

            // Shell execute is off so that all three standard streams can be redirected, and the
            // uploader runs without a visible window.
            ProcessStartInfo importStartInfo = new ProcessStartInfo
            {
                FileName = Path.Combine(path, "ModelStoreUpload.exe"),
                UseShellExecute = false,
                ErrorDialog = true,
                CreateNoWindow = true,
                WorkingDirectory = path,
                WindowStyle = ProcessWindowStyle.Hidden,
                Arguments = arguments,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };

            Process itemSyncProcess = new Process { StartInfo = importStartInfo };

            using (itemSyncProcess)
            {
                itemSyncProcess.Start();

                // The password goes to the uploader's standard input, not its command line, which
                // other local processes can read.
                using (StreamWriter input = new StreamWriter(itemSyncProcess.StandardInput.BaseStream, new UTF8Encoding(false)))
                {
                    // Disposing the writer closes the uploader's standard input, so it sees end of
                    // input after this one line. UTF8Encoding(false) writes no byte order mark
                    // ahead of the password.
                    input.WriteLine(Infrastructure.Helpers.PasswordHelper.ConvertToUnsecureString(ProjectBase.CurrentInstance.CurrentUser.Password));
                }

                // Standard error is drained asynchronously while standard output is read to the
                // end, so neither pipe can fill up and block the uploader while the other one is
                // being read.
                var errorTask = itemSyncProcess.StandardError.ReadToEndAsync();
                string output = itemSyncProcess.StandardOutput.ReadToEnd();
                string error = errorTask.Result;

                // ReadToEnd can return before the process exits. This loop pumps WPF events until
                // the process has exited, because ExitCode is only readable after exit.
                while (!itemSyncProcess.HasExited)
                {
                    itemSyncProcess.Refresh();
                    WpfUtil.DoEvents();
                }

                progressDialog.Close();

                // A non-zero exit code shows the captured error text, with standard output as
                // expanded details. Zero shows only the output.
                if (itemSyncProcess.ExitCode != 0)
                {
                    new TaskDialog(Language.Language.GetLang("LANG_UPLOAD_IFC_TO_GALTENIX"))
                    {
                        MainInstruction = Language.Language.GetLang("LANG_UPLOAD_FAILED"),
                        MainContent = error,
                        ExpandedContent = output
                    }.Show();
                }
                else
                {
                    new TaskDialog(Language.Language.GetLang("LANG_UPLOAD_IFC_TO_GALTENIX"))
                    {
                        MainInstruction = Language.Language.GetLang("LANG_UPLOAD_FINISHED_SUCCESSFULLY"),
                        ExpandedContent = output
                    }.Show();
                }
            }

            // This runs after either upload result, so the temp IFC file is removed whether or not
            // the upload succeeded.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Escapes a value for use between double quotes on a command line. A backslash that
        /// precedes a quote or the end is doubled, and each quote gets one extra backslash. For
        /// example, C:\Temp\ becomes C:\Temp\\ so the closing quote stays a quote, and a"b becomes
        /// a\"b. Null or empty input is returned unchanged.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            StringBuilder builder = new StringBuilder();
            int backslashes = 0;

            foreach (char character in value)
            {
                if (character == '\\')
                {
                    backslashes++;
                    continue;
                }

                if (character == '"')
                {
                    // A run of n backslashes before a quote becomes 2n+1 backslashes: 2n for the
                    // literal backslashes plus one to escape the quote. So 1 backslash gives 3.
                    builder.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    // Backslashes followed by any other character are literal and are copied
                    // unchanged.
                    builder.Append('\\', backslashes);
                }

                backslashes = 0;
                builder.Append(character);
            }

            // Trailing backslashes are doubled because the caller appends a closing quote right
            // after them, so 1 becomes 2.
            builder.Append('\\', backslashes * 2);

            return builder.ToString();
        }

        /// <summary>
        /// Checks the room and article attribute configurations and the default IFC configuration
        /// preference, building a newline-separated message. A missing room or article
        /// configuration returns false at once with that message. Missing attributes or a missing
        /// preference only append to the message, and the final empty check turns any appended text
        /// into false.
        /// </summary>
        private static bool VerifyConfig(IRevitCommandData data, out string message)
        {
            message = null;

            var occurrenceConfig = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);
            if (occurrenceConfig == null)
            {
                message = Language.Language.GetLang("LANG_NO_VALID_DEFAULT_ROOM_CONFIGURATION") + Environment.NewLine;
                return false;
            }

            var funcNoRoom = occurrenceConfig.Elements.FirstOrDefault(e => e.GaltenixAttributeDefinition.StringId == "room_func_no");
            if (funcNoRoom == null)
            {
                message += Language.Language.GetLang("LANG_CURRENT_ROOM_CONFIGURATIONB_DOES_NOT_CONTAIN_ROOM_FUNCTION_NUMBER") + Environment.NewLine;
            }

            IDefaultAttributeConfigurationProvider configProvider = Configure.Instance.Container.Get<IDefaultAttributeConfigurationProvider>();

            var articleConfig = configProvider.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(data));
            if (articleConfig == null)
            {
                message = Language.Language.GetLang("LANG_NO_VALID_DEFAULT_ITEM_CONFIGURATION") + Environment.NewLine;
                return false;
            }

            // The item number's string id comes from the property mapper for Article.Number.
            // Having either that attribute or bim_id is enough to pass.
            var funcNoStringId = ItemPropertyMapperFactory.Create<Domain.Article>().GetProperty(x => x.Number).StringId;

            var funcNoAtrr = articleConfig.Elements.FirstOrDefault(e => e.GaltenixAttributeDefinition.StringId == funcNoStringId);
            var bimIdAttr = articleConfig.Elements.FirstOrDefault(e => e.GaltenixAttributeDefinition.StringId == "bim_id");

            if (funcNoAtrr == null && bimIdAttr == null)
            {
                message += Language.Language.GetLang("LANG_NEITHER_ITEM_NUMBER_OR_BIM_ID_IS_PART_OF_THE_ITEM_CONFIGURATION") + Environment.NewLine;
            }

            // An unset or empty edm_ms_default_configuration preference is reported as having no
            // default IFC configuration.
            string modelConfiguration = ProjectBase.CurrentInstance.GetPreferenceValue("edm_ms_default_configuration");
            if (string.IsNullOrEmpty(modelConfiguration))
            {
                message += Language.Language.GetLang("LANG_THERE_IS_NO_DEFAULT_IFC_CONFIGURATION_SET") + Environment.NewLine;
            }

            return string.IsNullOrEmpty(message);
        }
    }
}
