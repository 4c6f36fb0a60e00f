/*
 * Updates the project database from the geometry export inside a db transaction. Any exception is
 * logged, marks the item as an error and returns false.
 */
using System;
using Evrevel.Enterprise.Manager.Common;

namespace Evrevel.Enterprise.Manager.Processor.PostProcessors
{
    class UpdateDatabasePostProcessor
    {
        private InputData item;
        private Project project;
        private Database db;

        public UpdateDatabasePostProcessor(InputData item, Project project, Database db)
        {
            this.item = item;
            this.project = project;
            this.db = db;
        }

        internal bool Process(ProcessController controller)
        {
            Logger.Message(controller.Status = item.Description = "Finalizing project database");
            bool success;
            try
            {
                Logger.Message("Updating Database From Geometry");
                // Commit is reached only when the update returns normally. An exception skips it
                // and goes to the catch.
                db.Begin();
                project.UpdateDatabaseFromGeometryExport();
                db.Commit();
                success = true;
            }
            catch (Exception e)
            {
                Logger.Message("project.UpdateDatabaseFromGeometryExport() threw an exception: {0}", e.ToString());
                item.State = InputData.ProcessState.ERROR;
                success = false;
            }
            return success;
        }
    }
}
