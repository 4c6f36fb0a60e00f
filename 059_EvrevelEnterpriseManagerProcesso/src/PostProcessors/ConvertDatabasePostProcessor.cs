/*
 * Post-processing step that upgrades the project model to version 2 when its stored version is
 * lower, and reports success without changes otherwise.
 */
using Evrevel.Enterprise.Manager.Common;

using Logger = Evrevel.Enterprise.Manager.Common.Logger;

namespace Evrevel.Enterprise.Manager.Processor.PostProcessors
{
  class ConvertDatabasePostProcessor
  {
    private InputData item;
    private Project project;
    private Database db;

    public ConvertDatabasePostProcessor(InputData item, Project project, Database db)
    {
      this.item = item;
      this.project = project;
      this.db = db;
    }

    internal bool Process(ProcessController controller)
    {
      // One chained assignment sets the controller status and the item description to the same
      // text, then logs it.
      Logger.Message(controller.Status = item.Description = "Cleaning up the model");
      return ConvertToV2();
    }

    private bool ConvertToV2()
    {
      int version = project.GetProjectModelVersion();
      if (version < 2)
      {
        bool ok = project.ConvertV1toV2Model();
        return ok;
      }
      return true;
    }
  }
}
