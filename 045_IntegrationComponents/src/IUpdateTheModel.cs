namespace Integration.Components
{
    /// <summary>
    /// A command that writes to the model (the CAD side).
    /// </summary>
    public interface IUpdateTheModel
    {
    }
}
