namespace Domain.DynGui
{
    /// <summary>
    /// Whether an element applies only to instances or only to types.
    /// </summary>
    public enum ElementType
    {
        InstanceOnly = 0,
        TypeOnly      = 1
    }
}
