/*
 * Post-processing step that maps connection points in the database inside a transaction; an
 * exception is logged, marks the item PROCESS_ERROR and returns false. No status text is set, so
 * item.Description keeps the previous step's text.
 */
using System;
using Evrevel.Enterprise.Manager.Common;
using Logger = Evrevel.Enterprise.Manager.Common.Logger;

namespace Evrevel.Enterprise.Manager.Processor.PostProcessors
{
  class UpdateConnectionPointsPostProcessor
  {
    private InputData item;
    private Project project;
    private Database db;

    public UpdateConnectionPointsPostProcessor(InputData item, Project project, Database db)
    {
      this.item = item;
      this.project = project;
      this.db = db;
    }

    internal bool Process(ProcessController controller)
    {
      try
      {
        Logger.Message("Connection Points Mapping");
        db.Begin();
        // Commit runs only when mapping finishes without throwing.
        db.MapConnectionPoints();
        db.Commit();
      }
      catch (Exception ex)
      {
        Logger.Message("project.MapConnectionPoints() threw an exception: {0}", ex.ToString());
        item.State = InputData.ProcessState.PROCESS_ERROR;
        return false;
      }
      return true;
    }
  }
}
