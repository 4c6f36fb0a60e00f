/*
 * Post-processing step that runs the external manager executable with the argument attribute in
 * the project's output folder, hidden and without a shell, and succeeds only when the tool exits
 * with code 0. A nonzero exit or any exception while starting or waiting is logged and returns
 * false, which makes the whole post-processing stage end in error; item.State is not touched here.
 */
using System;
using System.Diagnostics;

using Evrevel.Enterprise.Manager.Common;

using Logger = Evrevel.Enterprise.Manager.Common.Logger;

namespace Evrevel.Enterprise.Manager.Processor.PostProcessors
{
  class CreateSearchDataPostProcessor
  {
    private InputData item;
    private Project project;
    private Database db;

    public CreateSearchDataPostProcessor(InputData item, Project project, Database db)
    {
      this.item = item;
      this.project = project;
      this.db = db;
    }

    internal bool Process(ProcessController controller)
    {
      Logger.Message(controller.Status = item.Description = "Generating search data");
      return UpdateAttributes();
    }

    private bool UpdateAttributes()
    {
      bool ok = true;

      try
      {
        Process process = new Process();
        process.StartInfo.Arguments = "attribute";
        process.StartInfo.CreateNoWindow = true;
        process.StartInfo.FileName = Common.Common.kOmanagerExePath;
        // Standard output is redirected and read to the end before waiting, so the tool cannot
        // block on a full pipe buffer before it exits.
        process.StartInfo.RedirectStandardOutput = true;
        // Redirecting standard output requires UseShellExecute to be false; Start throws
        // otherwise.
        process.StartInfo.UseShellExecute = false;
        process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
        process.StartInfo.WorkingDirectory = project.Data.OutputLocation;
        process.Start();
        process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        if (process.ExitCode != 0)
        {
          Logger.Message("UpdateAttributes exit code: {0}", process.ExitCode);
          Logger.Message("UpdateAttributes failed.");
          ok = false;
        }
        // Close is reached only when nothing threw after Start; it releases the process resources.
        process.Close();
      }
      catch (Exception ex)
      {
        Logger.Message("UpdateAttributes threw an exception: {0}", ex.ToString());
        ok = false;
      }
      return ok;
    }
  }
}
