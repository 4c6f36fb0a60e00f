/*
 * Runs one input item through the converter plugin chosen by the project's type and records the
 * outcome on the item. The item is marked as processing before the plugin runs. It ends as
 * complete unless the plugin set it to error.
 */
using Evrevel.Enterprise.Manager.Common;
using Evrevel.Enterprise.Manager.Plugin;

namespace Evrevel.Enterprise.Manager.Processor
{
    internal class FileProcessor
    {
        private InputData item;
        private Area area;
        private Project project;
        private Database db;

        public FileProcessor(InputData item, Area area, Project project, Database db)
        {
            this.item = item;
            this.area = area;
            this.project = project;
            this.db = db;
        }

        public void Process(ProcessController controller, PluginRegistry pluginRegistry)
        {
            Logger.Message("Processing {0} ...", item.Path);
            // The state is set and its text shown before conversion. ProcessStateString is indexed
            // by the enum's integer value, so the array order must follow the enum order.
            item.State = InputData.ProcessState.PROCESSING;
            item.Description = InputData.ProcessStateString[(int)item.State];
            controller.Status = InputData.ProcessStateString[(int)item.State] + " " + item.Path;
            // The plugin is looked up by the project type's enum name. If no plugin matches,
            // conversion is skipped and the item is still marked complete.
            ConverterPlugin plugin = pluginRegistry.GetPluginByName(project.Data.ProjectType.ToString());
            if (plugin != null)
            {
                plugin.Convert(item, area, project, db, pluginRegistry);
            }
            // Only the plugin can put the item into the error state here, and that state is kept.
            if (item.State != InputData.ProcessState.ERROR)
            {
                item.State = InputData.ProcessState.COMPLETE;
            }
            item.Description = InputData.ProcessStateString[(int)item.State];
            // With 3 warnings the text becomes the state string followed by ", 3 warnings".
            if (item.Warnings > 0)
            {
                item.Description += string.Format(", {0} warnings", item.Warnings);
            }
        }
    }
}
