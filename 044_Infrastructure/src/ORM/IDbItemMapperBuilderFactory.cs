namespace Infrastructure.ORM
{
    /// <summary>
    /// Hands out the mapper builder that reads items of a type.
    /// </summary>
    public interface IDbItemMapperBuilderFactory
    {
        DbItemMapperBuilderBase<TDbItem> Get<TDbItem>() where TDbItem : DbParametricItem, new();
    }
}
