/*
 * Post-processing step that sets the status text to Updating Systems and asks the project to
 * update systems from line labels; it reports success unconditionally, and any exception from the
 * project call propagates out of Process.
 */
using Evrevel.Enterprise.Manager.Common;
using Logger = Evrevel.Enterprise.Manager.Common.Logger;

namespace Evrevel.Enterprise.Manager.Processor.PostProcessors
{
  class UpdateSystemFromLineLabelPostProcessor
  {
    private InputData item;
    private Project project;
    private Database db;

    public UpdateSystemFromLineLabelPostProcessor(InputData item, Project project, Database db)
    {
      this.item = item;
      this.project = project;
      this.db = db;
    }

    internal bool Process(ProcessController controller)
    {
      Logger.Message(controller.Status = item.Description = "Updating Systems");
      return UpdateSystemFromLineLabel();
    }

    private bool UpdateSystemFromLineLabel()
    {
      project.UpdateSystemFromLineLabel();
      return true;
    }
  }
}
