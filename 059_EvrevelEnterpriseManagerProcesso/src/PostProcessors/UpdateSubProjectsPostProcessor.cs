/*
 * Post-processing step that records each sub-project in the parent project and merges its search
 * data, one transaction per sub-project, numbering them from 1 in list order. It always returns
 * true; exceptions from the database calls are not caught here.
 */
using Evrevel.Enterprise.Manager.Common;

using Logger = Evrevel.Enterprise.Manager.Common.Logger;

namespace Evrevel.Enterprise.Manager.Processor.PostProcessors
{
  class UpdateSubProjectsPostProcessor
  {
    private InputData item;
    private Project project;
    private Database db;

    public UpdateSubProjectsPostProcessor(InputData item, Project project, Database db)
    {
      this.item = item;
      this.project = project;
      this.db = db;
    }

    internal bool Process(ProcessController controller)
    {
      Logger.Message(controller.Status = item.Description = "Merging SubProjects");
      return UpdateSubProjects();
    }

    private bool UpdateSubProjects()
    {
      if (project.Subprojects.Count > 0)
      {
        int id = 1;
        string location = "";
        foreach (Project sp in project.Subprojects)
        {
          // A sub-project inside the parent's output folder is stored by relative path: parent
          // C:\out and sub-project C:\out\a\b give a\b. Any other location is stored as is, and
          // the appended separator keeps C:\outer from matching C:\out.
          if (sp.Data.OutputLocation.StartsWith(project.Data.OutputLocation + System.IO.Path.DirectorySeparatorChar))
          {
            location = sp.Data.OutputLocation.Substring(project.Data.OutputLocation.Length + 1);
          }
          else
          {
            location = sp.Data.OutputLocation;
          }
          db.Begin();
          project.InsertToSubproject(id, location);
          project.MergeToSearchTable(id, sp.DatabaseFileName);
          db.Commit();
          id++;
        }
      }
      return true;
    }
  }
}
