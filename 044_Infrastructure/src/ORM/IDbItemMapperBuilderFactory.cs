namespace Infrastructure.ORM
{
    /// <summary>
    /// Hands out the builder that reads items of a type: the name some callers use for
    /// IDbItemBuilderFactory (Domain.Services.DbItemBuilderFactory serves both, from one table of
    /// builders).
    /// </summary>
    public interface IDbItemMapperBuilderFactory
    {
        DbItemBuilder<TDbItem> Get<TDbItem>() where TDbItem : DbParametricItem, new();
    }
}
