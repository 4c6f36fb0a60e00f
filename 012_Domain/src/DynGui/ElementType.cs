namespace Domain.DynGui
{
    /// <summary>
    /// Whether an element applies only to instances or only to types.
    /// </summary>
    public enum ElementType
    {
        InstanceOnly = 0,
        TypeOnly      = 1,
        // The names the item form editors are opened with (014 ProjectWindow:
        // the instance cache with the one, the type cache with the other) and
        // the cache manager's "I"/"T" column.
        Instance = InstanceOnly,
        Input = InstanceOnly,
        Type = TypeOnly
    }
}
