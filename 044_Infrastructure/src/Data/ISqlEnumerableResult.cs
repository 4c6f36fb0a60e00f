namespace Infrastructure.Data
{
    /// <summary>
    /// The result of a query run through ISqlExecuter: read row by row with EOF and Skip, then
    /// dispose.
    /// </summary>
    public interface ISqlEnumerableResult : ISqlQueryResult
    {
    }
}
