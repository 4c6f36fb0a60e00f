/*
 * Post-processing step that runs an optional batch file, PostPostProcess.bat, from the folder of
 * the executing assembly, near the end of the post-processing sequence just before the final
 * export. When the file is absent the step does nothing and returns true. When present, it runs
 * hidden in the project's output folder and fails on a nonzero exit code. An exception marks the
 * item PROCESS_ERROR, while a nonzero exit only makes the step return false.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Evrevel.Enterprise.Manager.Common;
using Logger = Evrevel.Enterprise.Manager.Common.Logger;
using File = System.IO.File;
using Path = System.IO.Path;
using FileInfo = System.IO.FileInfo;

namespace Evrevel.Enterprise.Manager.Processor.PostProcessors
{
  class CustomFixPostPostProcessor
  {
    private InputData item;
    private Project project;
    private Database db;

    public CustomFixPostPostProcessor(InputData item, Project project, Database db)
    {
      this.item = item;
      this.project = project;
      this.db = db;
    }

    internal bool Process(ProcessController controller)
    {
      bool ok = true;

      try
      {
        string batfile = "PostPostProcess.bat";
        batfile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), batfile);
        FileInfo fi = new FileInfo(batfile);
        if (fi.Exists)
        {
          Logger.Message(controller.Status = item.Description = "Processing custom fixes");
          Process process = new Process();
          process.StartInfo.FileName = batfile;
          // The batch file receives three arguments: the quoted assembly folder, the project file
          // name and the project name. The last two are unquoted, so a value containing spaces
          // arrives as several arguments.
          process.StartInfo.Arguments = string.Format("\"{0}\" {1} {2}", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Project.ProjectFilename, project.Data.Name);
          process.StartInfo.WorkingDirectory = project.Data.OutputLocation;
          process.StartInfo.UseShellExecute = false;
          process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
          process.StartInfo.CreateNoWindow = true;
          process.StartInfo.ErrorDialog = false;
          process.Start();
          process.WaitForExit();
          if (process.ExitCode != 0)
          {
            Logger.Message("PostPostProcess.bat exit code: {0}", process.ExitCode);
            Logger.Message("PostPostProcess.bat failed.");
            ok = false;
          }
          process.Close();
        }
      }
      catch (Exception ex)
      {
        Logger.Message("CustomFixPostPostProcessor.Process() threw an exception: {0}", ex.ToString());
        item.State = InputData.ProcessState.PROCESS_ERROR;
        ok = false;
      }
      return ok;
    }
  }
}
