namespace Integration.Components
{
    /// <summary>
    /// An item of the plan or the model; each kind names its own typed Id.
    /// </summary>
    public interface IIdentifiable
    {
    }
}
