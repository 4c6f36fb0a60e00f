/*
 * Post-processing step that runs the external manager executable as area export with the project
 * name, in the project's output folder, to produce the spatial index. It succeeds only on exit
 * code 0; a nonzero exit or an exception is logged and returns false without changing item.State.
 */
using System;
using System.Diagnostics;

using Evrevel.Enterprise.Manager.Common;

using Logger = Evrevel.Enterprise.Manager.Common.Logger;

namespace Evrevel.Enterprise.Manager.Processor.PostProcessors
{
  class CreateSpatialIndexPostProcessor
  {
    private InputData item;
    private Project project;
    private Database db;

    public CreateSpatialIndexPostProcessor(InputData item, Project project, Database db)
    {
      this.item = item;
      this.project = project;
      this.db = db;
    }

    internal bool Process(ProcessController controller)
    {
      Logger.Message(controller.Status = item.Description = "Generating spatial index");
      return ExportExtents();
    }

    private bool ExportExtents()
    {
      bool ok = true;

      try
      {
        Process process = new Process();
        // The name is wrapped in double quotes so a name with spaces, such as North Plant, reaches
        // the tool as one argument: area export "North Plant".
        process.StartInfo.Arguments = string.Format("area export \"{0}\"", project.Data.Name);
        process.StartInfo.CreateNoWindow = true;
        process.StartInfo.FileName = Common.Common.kOmanagerExePath;
        // Output is redirected and drained before the wait below, so heavy output cannot fill the
        // pipe.
        process.StartInfo.RedirectStandardOutput = true;
        // Must stay false for the output redirection above to work.
        process.StartInfo.UseShellExecute = false;
        process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
        process.StartInfo.WorkingDirectory = project.Data.OutputLocation;
        process.Start();
        process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        if (process.ExitCode != 0)
        {
          Logger.Message("ExportExtents exit code: {0}", process.ExitCode);
          Logger.Message("ExportExtents failed.");
          ok = false;
        }
        process.Close();
      }
      catch (Exception ex)
      {
        Logger.Message("ExportExtents threw an exception: {0}", ex.ToString());
        ok = false;
      }
      return ok;
    }
  }
}
