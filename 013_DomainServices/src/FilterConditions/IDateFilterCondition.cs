namespace Domain.Services.FilterConditions {
    /// <summary>
    /// A date condition; EndFilterValue is the upper bound of a range.
    /// </summary>
    public interface IDateFilterCondition : IFilterCondition {
        IDateFilterValue FilterValue { get; }
        IDateFilterValue EndFilterValue { get; }
    }
}
