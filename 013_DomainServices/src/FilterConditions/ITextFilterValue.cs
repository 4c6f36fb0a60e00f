namespace Domain.Services.FilterConditions {
    /// <summary>
    ///  Text Filter Value 
    /// </summary>
    public interface ITextFilterValue : IFilterValue {
        /// <summary>
        /// Get Text
        /// </summary>
        string Text { get; }
    }
}
