namespace Integration.Components
{
    /// <summary>
    /// A command that runs the child commands it holds.
    /// </summary>
    public interface IAmAnAggregate
    {
    }
}
