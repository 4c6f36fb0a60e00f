/*
 * Exports the active document to a temporary IFC file and uploads it to the model server by
 * running a helper executable that sits next to the plugin assembly. Execute checks model store
 * rights, then checks the room, item and IFC configuration through VerifyConfig and asks for
 * confirmation. It exports inside a transaction, then starts the helper with user, server,
 * database and file on its command line and the password on standard input. The helper's exit code
 * decides between the failure and success dialogs, both of which show its output, and the
 * temporary file is deleted after the upload attempt.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Domain;
using Infrastructure.ORM.Property.Mapper;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;
using Infrastructure;
using Torvoza.Galtenix.Classes;
using Article = Domain.Article;
using Torvoza.Galtenix.Revit.Views;
using Torvoza.Galtenix.Revit.Wrappers;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Utils;

using Transaction = Autodesk.Revit.DB.Transaction;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class UploadIfcCommand : GaltenixCommand
    {
        protected override Result Execute(IRevitCommandData data, ExternalCommandData commandData)
        {
            // Without an open document there is nothing to export.
            if (data.Document == null)
                return Result.Failed;

            if (!ProjectBase.CurrentInstance.CurrentUser.ModelStoreRights.HasLimitedPermission())
            {
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_YOU_DONT_HAVE_THE_NECESSARY_PERMISSIONS_TO_UPLOAD_FILES_TO_MODEL_SERVER"));
                return Result.Failed;
            }

            string message;
            // VerifyConfig gathers the problems it finds into one message, which becomes the
            // dialog content.
            if (!VerifyConfig(data, out message))
            {
                // if we cannot verify the current configuration, we cannot continue
                TaskDialog td = new TaskDialog(Language.Language.GetLang("LANG_ERROR"))
                {
                    CommonButtons = TaskDialogCommonButtons.Ok,
                    TitleAutoPrefix = false,
                    MainInstruction = Language.Language.GetLang("LANG_UNABLE_TO_UPLOAD_IFC_TO_GALTENIX_MODEL_SERVER"),
                    MainIcon = TaskDialogIcon.TaskDialogIconWarning,
                    MainContent = message
                };

                td.Show();
                return Result.Failed;
            }

            TaskDialog show = new TaskDialog(Language.Language.GetLang("LANG_CONTINUE_QUESTION"))
            {
                CommonButtons = TaskDialogCommonButtons.Ok | TaskDialogCommonButtons.Cancel,
                TitleAutoPrefix = false,
                MainInstruction = Language.Language.GetLang("LANG_UPLOAD_IFC_TO_GALTENIX_MODEL_SERVER"),
                MainIcon = TaskDialogIcon.TaskDialogIconNone,
                MainContent = string.Format(Language.Language.GetLang("LANG_THIS_WILL_EXPORT_THE_CURRENT_REVIT_MODEL_TO_IFC_AND_UPLOAD"), "Model")
            };

            // Cancel ends the command as Succeeded, before anything is exported.
            if (show.Show() == TaskDialogResult.Cancel)
                return Result.Succeeded;

            ProgressDialog progress = new ProgressDialog(Language.Language.GetLang("LANG_EXPORTING_IFC_TO_GALTENIX"))
            {
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen
            };
            progress.SetProgressText(Language.Language.GetLang("LANG_EXPORTING_IFC_FROM_REVIT"));
            OwnerHelper.SetOwnerFromProcess(progress);
            progress.Show();

            // The export below writes ifcFileName into the same temp folder, so this path names
            // the file the helper uploads and the one deleted at the end.
            string ifcFileName = data.Document.Title + ".ifc";
            string ifcFilePath = Path.Combine(FileSystemHelper.GetdPrisatraTempPath(), ifcFileName);
            var t = new Transaction(data.Document);
            // If the transaction cannot start or the export throws, the progress window is closed
            // and the command returns Failed before any upload.
            if (t.Start(@"Export IFC to galteNix") == TransactionStatus.Started)
            {
                try
                {
                    data.Document.Export(FileSystemHelper.GetdPrisatraTempPath(), ifcFileName, new IFCExportOptions() { ExportBaseQuantities = true });
                }
                catch (Exception e)
                {
                    progress.Close();
                    TaskDialog td = new TaskDialog(Language.Language.GetLang("LANG_EXPORTING_IFC_TO_GALTENIX"))
                    {
                        MainInstruction = Language.Language.GetLang("LANG_ERROR_EXPORTING_FROM_REVIT"),
                        MainContent = e.Message
                    };
                    
                    td.Show();
                    return Result.Failed;
                }
            }
            else
            {
                progress.Close();
                TaskDialog.Show("galteNix Revit Plugin", Language.Language.GetLang("LANG_UNABLE_TO_START_EXPORT"));
                return Result.Failed;
            }
            // Reached only after a successful export, because both failure branches return
            // earlier.
            t.Commit();

            // Each value is escaped by QuoteArgumentValue before it is placed inside the double
            // quotes of this format. Quotes or trailing backslashes in a name or path therefore
            // stay part of one argument.
            string login = string.Format(
                "--username=\"{0}\" --password=- --server=\"{1}\" --database=\"{2}\" --files=\"{3}\"",
                QuoteArgumentValue(ProjectBase.CurrentInstance.CurrentUser.UserName),
                QuoteArgumentValue(ProjectBase.CurrentInstance.ServerName),
                QuoteArgumentValue(ProjectBase.CurrentInstance.DatabaseName),
                QuoteArgumentValue(ifcFilePath));

            progress.SetProgressText(Language.Language.GetLang("LANG_UPLOADING_TO_MODEL_SERVER"));

            // GetDirectoryName returns null for a root path; the fallback keeps Path.Combine from
            // receiving null.
            string assemblyPath = Path.GetDirectoryName(Assembly.GetAssembly(typeof(GaltenixRevitPlugin)).Location) ?? string.Empty;
            // All three standard streams are redirected, which requires UseShellExecute to be
            // false, so the helper's output can be captured and the password written to it.
            ProcessStartInfo info = new ProcessStartInfo
            {
                FileName = Path.Combine(assemblyPath, @"ModelStoreUpload.exe"),
                UseShellExecute = false,
                ErrorDialog = true,
                CreateNoWindow = true,
                WorkingDirectory = assemblyPath,
                WindowStyle = ProcessWindowStyle.Hidden,
                Arguments = login,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };

            Process process = new Process();
            process.StartInfo = info;
            
            using (Process p = process)
            {
                p.Start();
                // The password goes to the helper's standard input, not its command line, which
                // other processes on the machine can read.
                using (StreamWriter input = new StreamWriter(p.StandardInput.BaseStream, new System.Text.UTF8Encoding(false)))
                {
                    // The writer is created without a byte order mark, so this line holds the
                    // password alone; leaving the using block closes the helper's standard input.
                    input.WriteLine(Infrastructure.Helpers.PasswordHelper.ConvertToUnsecureString(ProjectBase.CurrentInstance.CurrentUser.Password));
                }
                // Stderr is read in the background while stdout is read to the end, so neither
                // pipe can fill up and block the helper.
                var errorTask = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                string error = errorTask.Result;
                // Both streams have been read to their end by this point; the loop then waits for
                // the exit, calling Refresh and WpfUtil.DoEvents on each pass.
                while (!p.HasExited)
                {
                    p.Refresh();
                    WpfUtil.DoEvents();
                }
                progress.Close();
                // A nonzero exit code shows stderr as the main content and stdout as expanded
                // details; exit code 0 shows only stdout.
                if (p.ExitCode != 0)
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

            FileSystemHelper.TryDelete(ifcFilePath);

            return Result.Succeeded;
        }

        /// <summary>
        /// Escapes a value following the usual Windows argument-parsing rules: backslashes before a
        /// quote are doubled and the quote itself is escaped. For example, a"b becomes a\"b, and
        /// a\"b becomes a\\\"b, which parses back to a\"b. Null or empty values are returned
        /// unchanged, so an empty value still yields "".
        /// </summary>
        private static string QuoteArgumentValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled so they do not escape the closing quote the caller
            // adds. For example, C:\temp\ becomes C:\temp\\ and parses back to C:\temp\.
            return Regex.Replace(escaped, @"(\\+)$", @"$1$1");
        }

        /// <summary>
        /// Returns true only if no check added text. A missing room or item configuration returns
        /// false at once with only that message. The other checks each append a line and the method
        /// goes on, so the caller sees all of them together.
        /// </summary>
        private static bool VerifyConfig(IRevitCommandData data, out string message)
        {
            message = null;

            var actle = GaltenixRevitPlugin.Plugin.GetCurrentRoomAttributeConfiguration(data);

            
            if (actle == null)
            {
                message = Language.Language.GetLang("LANG_NO_VALID_DEFAULT_ROOM_CONFIGURATION") + Environment.NewLine;
                return false;
            }

            var funcNoAe = actle.Elements.FirstOrDefault(e => e.GaltenixAttributeDefinition.StringId == "room_func_no");
            if (funcNoAe == null)
            {
                // message is still null at this point; string concatenation treats null as empty,
                // so the first appended line starts the text.
                message += Language.Language.GetLang("LANG_CURRENT_ROOM_CONFIGURATIONB_DOES_NOT_CONTAIN_ROOM_FUNCTION_NUMBER") + Environment.NewLine;
            }

            // Item configuration is checked only for users holding the full (Write) equipment
            // level, the one that can grant privileges.
            if (ProjectBase.CurrentInstance.CurrentUser.EquipmentRights.HasAtLeast(Domain.PermissionLevel.Write))
            {
                IDefaultAttributeConfigurationProvider provider =
                    Frontend.Infrastructure.DI.Container.Instance.Get<IDefaultAttributeConfigurationProvider>();
                var atae = provider.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(data));
                
                if (atae == null)
                {
                    message = Language.Language.GetLang("LANG_NO_VALID_DEFAULT_ITEM_CONFIGURATION") + Environment.NewLine;
                    return false;
                }

                // Either the item number, identified by the string id the property mapper gives
                // Article.Number, or bim_id is enough; a problem is reported only when both are
                // missing.
                string funcNoStringId = ItemPropertyMapperFactory.Create<Article>().GetProperty(x => x.Number).StringId;
                var itemNumberAe = atae.Elements.FirstOrDefault(e => e.GaltenixAttributeDefinition.StringId == funcNoStringId);
                var bimIdAe = atae.Elements.FirstOrDefault(e => e.GaltenixAttributeDefinition.StringId == "bim_id");
                if (itemNumberAe == null && bimIdAe == null)
                {
                    message +=
                        Language.Language.GetLang("LANG_NEITHER_ITEM_NUMBER_OR_BIM_ID_IS_PART_OF_THE_ITEM_CONFIGURATION") +
                        Environment.NewLine;
                }
            }

            string ifcConfigName = ProjectBase.CurrentInstance.GetPreferenceValue("edm_ms_default_configuration");
            // A missing or empty default IFC configuration preference is reported as one more
            // line.
            if (string.IsNullOrEmpty(ifcConfigName))
            {
                message += Language.Language.GetLang("LANG_THERE_IS_NO_DEFAULT_IFC_CONFIGURATION_SET") + Environment.NewLine;
            }

            return string.IsNullOrEmpty(message);
        }
    }

}
