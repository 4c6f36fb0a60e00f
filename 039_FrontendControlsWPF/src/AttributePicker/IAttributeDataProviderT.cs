namespace Frontend.Controls.WPF.AttributePicker
{
    using global::Infrastructure.ORM;

    /// <summary>
    /// The attribute data of entities of TEntityType (the members are those of IAttributeDataProvider).
    /// </summary>
    public interface IAttributeDataProvider<TEntityType> : IAttributeDataProvider where TEntityType : DbParametricItem
    {
    }
}
