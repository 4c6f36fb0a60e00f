namespace Domain
{
    /// <summary>
    /// A product or a default product offer that can be assigned to occurrences.
    /// </summary>
    public interface IProduct
    {
        int Id { get; }
    }
}
