namespace Integration.Components
{
    /// <summary>
    /// The key under which this assembly's injectable classes are marked (InjectableAttribute).
    /// </summary>
    public static class ComponentsModule
    {
        public const string ResolutionKey = "Integration.Components";
    }
}
