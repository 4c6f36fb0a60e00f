/*
 * Post-processing step that creates the project's indices inside a database transaction; any
 * exception is logged, marks the item PROCESS_ERROR and makes the step return false.
 */
using System;
using Evrevel.Enterprise.Manager.Common;
using Logger = Evrevel.Enterprise.Manager.Common.Logger;

namespace Evrevel.Enterprise.Manager.Processor.PostProcessors
{
  class CreateIndicesPostProcessor
  {
    private InputData item;
    private Project project;
    private Database db;

    public CreateIndicesPostProcessor(InputData item, Project project, Database db)
    {
      this.item = item;
      this.project = project;
      this.db = db;
    }

    internal bool Process(ProcessController controller)
    {
      try
      {
        Logger.Message("Indices Creation");
        db.Begin();
        // If this throws, Commit is skipped and control goes straight to the catch.
        project.CreateIndices();
        db.Commit();
      }
      catch (Exception ex)
      {
        Logger.Message("project.CreateIndices() threw an exception: {0}", ex.ToString());
        item.State = InputData.ProcessState.PROCESS_ERROR;
        return false;
      }
      return true;
    }
  }
}
