namespace Integration.Concepts.Syncing
{
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.AvailabilityRules;
    using Infrastructure.ORM.Channel.Query;

    using Integration.Concepts.Model;

    /// <summary>
    /// Holds the attribute configuration used for matching.
    /// </summary>
    public class Matcher<TExternalElement, TDbItem> : IMatcher<TExternalElement, TDbItem>
        where TExternalElement : IExternalItem
        where TDbItem : IParametricItemRead
    {
        private readonly IAttributeConfiguration config;

        public Matcher(IAttributeConfiguration config)
        {
            this.config = config;
        }
    }
}
