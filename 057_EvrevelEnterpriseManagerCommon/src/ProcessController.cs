namespace Evrevel.Enterprise.Manager.Common
{
    /// <summary>
    /// Follows a project's processing: the status text, whether it runs (clearing IsProcessing
    /// cancels it before the next item) and the progress a front end shows.
    /// </summary>
    public abstract class ProcessController
    {
        protected ProcessController(Project project, object owner)
        {
            Project = project;
            Owner = owner;
            Status = "";
        }

        public Project Project { get; private set; }
        /// <summary>The front end that shows the progress, if any.</summary>
        public object Owner { get; private set; }
        public string Status { get; set; }
        public bool IsProcessing { get; set; }
        public bool IsComplete { get; set; }

        public abstract void UpdateProgress();
        public abstract void IncrementProgress();
        public abstract void ShowItem(InputData item);
    }
}
