namespace Integration.Components
{
    /// <summary>
    /// A planned article (item) by its database id, number and label.
    /// </summary>
    public interface IArticle
    {
        int Id { get; }
        string NumberAndName { get; }
    }
}
