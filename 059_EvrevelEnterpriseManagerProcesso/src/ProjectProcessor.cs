/*
 * Processes one project end to end. Process logs environment versions, builds the output folders
 * and an empty project file, opens the database and in one transaction adds the project, an area
 * named after it and the exported lookup data. It then handles each input item in list order and
 * closes the database. Files go to FileProcessor and post-processor entries to PostProcessor, both
 * sharing the database and controller. Cancellation is polled before each item through
 * controller.IsProcessing, and the overall result is true only if every item ends in
 * POSTPROCESS_COMPLETED.
 */
using System;
using System.IO;

using Evrevel.Enterprise.Manager.Common;
using Evrevel.Enterprise.Manager.Plugin;

using Logger = Evrevel.Enterprise.Manager.Common.Logger;

namespace Evrevel.Enterprise.Manager.Processor
{
  public class ProjectProcessor
  {
    /// <summary>
    /// Created in SetupProject and closed in EndProcessing; null until setup reaches
    /// CreateDatabase.
    /// </summary>
    private Database db;

    private Project project;
    /// <summary>
    /// Area added during setup; passed to each FileProcessor, and its AreaId is used by
    /// ExportModules.
    /// </summary>
    private Area area;
    private ProcessController controller;
    private PluginRegistry pluginRegistry;

    public ProjectProcessor(Project project, ProcessController controller, PluginRegistry pluginRegistry)
    {
      this.project = project;
      this.controller = controller;
      this.pluginRegistry = pluginRegistry;
    }

    public bool Process()
    {
      bool ok = true;

      StartProcessing();

      // SetupProject returns false only when the folders or project file cannot be created, which
      // happens before the database is opened, so there is nothing for EndProcessing to close.
      if (!SetupProject())
      {
        Logger.Message("ProjectProcessor.cs, Process():  SetupProject() return false");
        return false;
      }

      foreach (InputData item in project.InputData)
      {
        bool dataItemProcessResult = ProcessItem(item);

        if (dataItemProcessResult)
        {
          // A handled item still makes ok false unless its State is POSTPROCESS_COMPLETED, but the
          // loop continues with the next item.
          ok = ok && (item.State == InputData.ProcessState.POSTPROCESS_COMPLETED);
        }
        else
        {
          ok = false;
          // ProcessItem returns false only on cancellation, so the remaining items are skipped;
          // EndProcessing still runs.
          break;
        }
      }

      EndProcessing();

      return ok;
    }

    private bool ProcessItem(InputData item)
    {
      if (ShouldEndProcessing())
      {
        CancelProcessing();
        return false;
      }

      controller.ShowItem(item);

      // Any other item type does no work but still advances the progress bar and counts as
      // handled.
      switch (item.Type)
      {
        case InputDataType.PRIMARY_FILE:
        case InputDataType.SECONDARY_FILE:
          FileProcessor fileProcessor = new FileProcessor(item, area, project, db);
          fileProcessor.Process(controller, pluginRegistry);
          break;

        case InputDataType.POST_PROCESSOR:
          PostProcessor postprocessor = new PostProcessor(item, project, db);
          postprocessor.Process(controller);
          break;
      }

      IncrementProgress();

      return true;
    }

    private bool SetupProject()
    {
      if (!BuildDirectoryStructure())
      {
        Logger.Message("ProjectProcessor.cs, SetupProject():  BuildDirectoryStructure return false");
        return false;
      }
      // The database opens the file created just above, and its tables are created before rows are
      // added.
      db = CreateDatabase();
      db.Begin();
      db.AddProject(project);
      // The area is named after the project and is added before ExportModules, which reads
      // area.AreaId.
      area = new Area(project.Data.Name, "");
      db.AddArea(area);
      controller.UpdateProgress();

      // Each export logs and swallows its own exception, so a failed export does not stop setup or
      // the commit below.
      ExportColorPatterns();

      ExportAttributeProperties();

      ExportPlantItemProperties();

      ExportModules();

      db.Commit();
      return true;
    }

    private void EndProcessing()
    {
      db.Close();

      Logger.Message("Done");
    }

    /// <summary>
    /// Start the processing phase of the Processing.
    /// </summary>
    private void StartProcessing()
    {
      Logger.Message("Before Start processing...");
      Logger.PrintVersionOS();
      Logger.PrintVersionOEM();
      try
      {
        Logger.PrintEDMVersion();
      }
      catch (Exception ex)
      {
        Logger.Error("ProjectProcessor.StartProcessing() threw an exception: {0}", ex.ToString());
      }

      Logger.Message("Start processing...");
      // The IsProcessing value set here is what ShouldEndProcessing polls; clearing it on the
      // controller cancels processing before the next item.
      controller.IsProcessing = true;
      controller.IsComplete = false;
    }

    private void CancelProcessing()
    {
      Logger.Message("Processing cancelled!");
    }

    /// <summary>
    /// Determine if Processing should be canceled.
    /// </summary>
    private bool ShouldEndProcessing()
    {
      return !controller.IsProcessing;
    }

    /// <summary>
    /// Increment the progress bar by the standard amount.
    /// </summary>
    private void IncrementProgress()
    {
      controller.IncrementProgress();
    }

    private void ExportModules()
    {
      Logger.Message("Exporting Modules...");
      try
      {
        project.ExportModules(area.AreaId);
      }
      catch (Exception ex)
      {
        Logger.Error("Project.ExportModules() threw an exception: {0}", ex.ToString());
      }
    }

    private void ExportPlantItemProperties()
    {
      Logger.Message("Exporting PlantItem Properties...");
      try
      {
        project.ExportProperties();
      }
      catch (Exception ex)
      {
        Logger.Error("Project.ExportProperties() threw an exception: {0}", ex.ToString());
      }
    }

    private void ExportAttributeProperties()
    {
      Logger.Message("Exporting Attribute Properties...");
      try
      {
        project.ExportAttributeProperties();
      }
      catch (Exception ex)
      {
        Logger.Error("Project.ExportAttributeProperties() threw an exception: {0}", ex.ToString());
      }
    }

    private void ExportColorPatterns()
    {
      Logger.Message("Exporting Color Patterns...");
      try
      {
        project.ExportColorPatterns();
      }
      catch (Exception ex)
      {
        Logger.Error("Project.ExportColorPatterns() threw an exception: {0}", ex.ToString());
      }
    }

    private Database CreateDatabase()
    {
      Database db = new Database();
      db.Open(Path.Combine(project.Data.OutputLocation, Project.ProjectFilename));
      db.CreateTables();
      return db;
    }

    private bool BuildDirectoryStructure()
    {
      try
      {
        Directory.CreateDirectory(project.Data.OutputLocation);
        Directory.CreateDirectory(Path.Combine(project.Data.OutputLocation, StringConstants.DirectoryNames.Appearance));
        Directory.CreateDirectory(Path.Combine(project.Data.OutputLocation, StringConstants.DirectoryNames.Geometry));
        // File.Create replaces any existing project file with an empty one, and Close releases the
        // handle so Database.Open can open it.
        File.Create(Path.Combine(project.Data.OutputLocation, Project.ProjectFilename)).Close();
      }
      catch (Exception ex)
      {
        Logger.Error("Project.BuildDirectoryStructure() threw an exception: {0}", ex.ToString());
        return false;
      }
      return true;
    }

    private void ProcessSubProjects()
    {
      // Each sub-project gets its own ProjectProcessor sharing this controller and plugin
      // registry; their results are ignored.
      foreach (Project subproject in project.Subprojects)
      {
        ProjectProcessor processor = new ProjectProcessor(subproject, controller, pluginRegistry);
        processor.Process();
      }
    }
  }
}
