namespace Integration.Components
{
    /// <summary>
    /// A command that writes to both the plan and the model.
    /// </summary>
    public interface ISyncModelAndPlan
    {
    }
}
