namespace Desktop.Common.FilterConditions
{
    /// <summary>
    /// A filter condition manager of one list (articles, rooms, occurrences, products); each list's
    /// interface adds the event it raises with that list's filter.
    /// </summary>
    public interface IListFilterConditionManager
    {
    }
}
