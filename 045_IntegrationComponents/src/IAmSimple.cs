namespace Integration.Components
{
    /// <summary>
    /// A command for one item, gathered into a linked group's plan or model list.
    /// </summary>
    public interface IAmSimple
    {
    }
}
