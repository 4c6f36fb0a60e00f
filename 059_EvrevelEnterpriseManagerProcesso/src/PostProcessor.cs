/*
 * Runs the post-processing stage for one input item. It marks the item as post-processing, then
 * builds and runs fourteen step objects in a fixed order, each given the same item, project and
 * database, and finally records success or error on the item. Every step runs even after an
 * earlier one fails, because results are combined with a non-short-circuit &=. Several steps
 * overwrite item.Description and controller.Status with their own progress text, and some set
 * item.State to PROCESS_ERROR themselves, but EndPostProcessor writes the final State from the
 * combined result.
 */
using Evrevel.Enterprise.Manager.Common;
using Logger = Evrevel.Enterprise.Manager.Common.Logger;
using Evrevel.Enterprise.Manager.Processor.PostProcessors;

namespace Evrevel.Enterprise.Manager.Processor
{
  class PostProcessor
  {
    /// <summary>
    /// Input item whose State and Description this stage updates; it is also handed to every step.
    /// </summary>
    private InputData item;
    private Project project;
    private Database db;

    public PostProcessor(InputData item, Project project, Database db)
    {
      this.item = item;
      this.project = project;
      this.db = db;
    }

    public void Process(ProcessController controller)
    {
      StartPostProcessor();

      // Starts true and can only turn false. Once one step fails, ok stays false, so the fault
      // line logged after each later step reflects the combined result, not that step alone.
      bool ok = true;

      UpdateDatabasePostProcessor updateDatabasePostProcessor = new UpdateDatabasePostProcessor(item, project, db);
      // &= evaluates the right side whatever ok holds, so later steps still run after a failure;
      // the order of these calls is the order in which work is applied to the database and output
      // folder.
      ok &= updateDatabasePostProcessor.Process(controller);
      if (!ok) { Logger.Message("updateDatabasePostProcessor - fault"); }

      CreateIndicesPostProcessor createIndicesPostProcessor = new CreateIndicesPostProcessor(item, project, db);
      ok &= createIndicesPostProcessor.Process(controller);
      if (!ok) { Logger.Message("createIndicesPostProcessor - fault"); }

      CustomFixPrePostProcessor customFixPrePostProcessor = new CustomFixPrePostProcessor(item, project, db);
      ok &= customFixPrePostProcessor.Process(controller);
      if (!ok) { Logger.Message("customFixPrePostProcessor - fault"); }

      UpdateConnectionPointsPostProcessor updateConnectionPointsPostProcessor = new UpdateConnectionPointsPostProcessor(item, project, db);
      ok &= updateConnectionPointsPostProcessor.Process(controller);
      if (!ok) { Logger.Message("updateConnectionPointsPostProcessor - fault"); }

      CreateAppearancesPostProcessor createAppearancesPostProcessor = new CreateAppearancesPostProcessor(item, project, db);
      ok &= createAppearancesPostProcessor.Process(controller);
      if (!ok) { Logger.Message("createAppearancesPostProcessor - fault"); }

      CreateSearchDataPostProcessor createSearchDataPostProcessor = new CreateSearchDataPostProcessor(item, project, db);
      ok &= createSearchDataPostProcessor.Process(controller);
      if (!ok) { Logger.Message("createSearchDataPostProcessor - fault"); }

      UpdateSpatialDataPostProcessor updateSpatialDataPostProcessor = new UpdateSpatialDataPostProcessor(item, project, db);
      ok &= updateSpatialDataPostProcessor.Process(controller);
      if (!ok) { Logger.Message("updateSpatialDataPostProcessor - fault"); }

      CreateSpatialIndexPostProcessor createSpatialIndexPostProcessor = new CreateSpatialIndexPostProcessor(item, project, db);
      ok &= createSpatialIndexPostProcessor.Process(controller);
      if (!ok) { Logger.Message("createSpatialIndexPostProcessor - fault"); }

      CreateProjectFilePostProcessor createProjectFilePostProcessor = new CreateProjectFilePostProcessor(item, project, db);
      ok &= createProjectFilePostProcessor.Process(controller);
      if (!ok) { Logger.Message("createProjectFilePostProcessor - fault"); }

      UpdateSubProjectsPostProcessor updateSubProjectsPostProcessor = new UpdateSubProjectsPostProcessor(item, project, db);
      ok &= updateSubProjectsPostProcessor.Process(controller);
      if (!ok) { Logger.Message("updateSubProjectsPostProcessor - fault"); }

      ConvertDatabasePostProcessor convertDatabasePostProcessor = new ConvertDatabasePostProcessor(item, project, db);
      ok &= convertDatabasePostProcessor.Process(controller);
      if (!ok) { Logger.Message("convertDatabasePostProcessor - fault"); }

      UpdateSystemFromLineLabelPostProcessor updateSystemFromLineLabelPostProcessor = new UpdateSystemFromLineLabelPostProcessor(item, project, db);
      ok &= updateSystemFromLineLabelPostProcessor.Process(controller);
      if (!ok) { Logger.Message("updateSystemFromLineLabelPostProcessor - fault"); }

      CustomFixPostPostProcessor customFixPostPostProcessor = new CustomFixPostPostProcessor(item, project, db);
      ok &= customFixPostPostProcessor.Process(controller);
      if (!ok) { Logger.Message("customFixPostPostProcessor - fault"); }

      ExportOMCPostProcessor exportOMCPostProcessor = new ExportOMCPostProcessor(item, project, db);
      ok &= exportOMCPostProcessor.Process(controller);
      if (!ok) { Logger.Message("exportOMCPostProcessor - fault"); }

      EndPostProcessor(ok);
    }

    private void StartPostProcessor()
    {
      Logger.Message("Postprocessing ...");
      item.State = InputData.ProcessState.POSTPROCESS_ING;
      // Description is looked up in the state name table by the enum's integer value, so
      // ProcessStateString needs an entry at each ProcessState index; later steps replace this
      // text with their own status.
      item.Description = InputData.ProcessStateString[(int)item.State];
    }

    private void EndPostProcessor(bool ok)
    {
      // Only State is set here, and Description keeps whatever the last step wrote.
      // POSTPROCESS_COMPLETED is what ProjectProcessor.Process checks to count the item as
      // successful, and a false result overrides any state a step left.
      if (ok)
      {
        item.State = InputData.ProcessState.POSTPROCESS_COMPLETED;
        Logger.Message("Postprocessing successful");
      }
      else
      {
        item.State = InputData.ProcessState.PROCESS_ERROR;
        Logger.Error("Postprocessing failed");
      }
    }
  }
}
