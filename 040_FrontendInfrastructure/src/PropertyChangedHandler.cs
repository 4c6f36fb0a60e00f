namespace Frontend.Infrastructure
{
    /// <summary>
    /// Called with the object whose property changed.
    /// </summary>
    public delegate void PropertyChangedHandler<in T>(T sender);
}
