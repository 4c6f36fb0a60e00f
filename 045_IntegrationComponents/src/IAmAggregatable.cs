namespace Integration.Components
{
    /// <summary>
    /// A command that may be run as a child of an aggregate command.
    /// </summary>
    public interface IAmAggregatable
    {
    }
}
