namespace Domain
{
    /// <summary>
    /// The project the program works in (see ProjectEntity).
    /// </summary>
    public interface IProject
    {
        string Id { get; }
        string Name { get; }
        string DatabaseName { get; }
        string ServerName { get; }
        /// <summary>The client the project is built for (shown before the project's name).</summary>
        string Constructor { get; }
    }
}
