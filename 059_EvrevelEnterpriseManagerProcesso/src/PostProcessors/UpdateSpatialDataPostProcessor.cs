/*
 * Post-processing step that runs the external manager executable with view bbox in the project's
 * output folder to update bounding boxes. Its result is treated as optional: a nonzero exit code
 * is logged but the step still returns true, and only an exception, for example when the tool
 * cannot be started, returns false.
 */
using System;
using System.Diagnostics;

using Evrevel.Enterprise.Manager.Common;

using Logger = Evrevel.Enterprise.Manager.Common.Logger;

namespace Evrevel.Enterprise.Manager.Processor.PostProcessors
{
  class UpdateSpatialDataPostProcessor
  {
    private InputData item;
    private Project project;
    private Database db;

    public UpdateSpatialDataPostProcessor(InputData item, Project project, Database db)
    {
      this.item = item;
      this.project = project;
      this.db = db;
    }

    internal bool Process(ProcessController controller)
    {
      Logger.Message(controller.Status = item.Description = "Updating spatial data");
      return UpdateBoundingBoxes();
    }

    private bool UpdateBoundingBoxes()
    {
      bool ok = true;

      try
      {
        Process process = new Process();
        process.StartInfo.Arguments = "view bbox";
        process.StartInfo.CreateNoWindow = true;
        process.StartInfo.FileName = Common.Common.kOmanagerExePath;
        // Output is redirected and read to the end so the tool cannot block on a full pipe.
        process.StartInfo.RedirectStandardOutput = true;
        // False is needed so standard output can be redirected.
        process.StartInfo.UseShellExecute = false;
        process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
        process.StartInfo.WorkingDirectory = project.Data.OutputLocation;
        process.Start();
        process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        // Example: exit code 1 logs two lines and leaves ok true, so the stage can still reach
        // POSTPROCESS_COMPLETED.
        if (process.ExitCode != 0)
        {
          Logger.Message("UpdateBoundingBoxes exit code: {0}", process.ExitCode);
          Logger.Message("UpdateBoundingBoxes failed.");
          // do not set error state, non-essential
          ok = true;
        }
        process.Close();
      }
      catch (Exception ex)
      {
        Logger.Message("UpdateBoundingBoxes threw an exception: {0}", ex.ToString());
        ok = false;
      }
      return ok;
    }
  }
}
