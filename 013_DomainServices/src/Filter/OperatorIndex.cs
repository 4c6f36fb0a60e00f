namespace Domain.Services.Filter
{

    /// <summary>
    /// Which operator to use.
    /// 
    /// 0 - EqualsBool (FilterOperatorDefinition.EqualsBool, FilterOperationQuick.EqualsBool)
    /// 1 - Equals (FilterOperatorDefinition.Equals, FilterOperationQuick.Equals)
    /// 2 - LessThan (FilterOperatorDefinition.LessThan, FilterOperationQuick.LessThan)
    /// 3 - MoreThan (FilterOperatorDefinition.MoreThan, FilterOperationQuick.MoreThan)
    /// 4 - Contains (FilterOperatorDefinition.Contains, FilterOperationQuick.Contains)
    /// 5 - NotContains (FilterOperatorDefinition.NotContains, FilterOperationQuick.NotContains)
    /// 6 - Pattern (FilterOperatorDefinition.Pattern, FilterOperationQuick.Pattern)
    /// 7 - NotPattern (FilterOperatorDefinition.NotPattern, FilterOperationQuick.NotPattern) 
    /// 8 - RegEx (FilterOperatorDefinition.RegEx, FilterOperationQuick.RegEx)
    /// 9 - SearchAfter (FilterOperatorDefinition.SearchAfter, FilterOperationQuick.SearchAfter)
    /// 10 - SearchBefore (FilterOperatorDefinition.SearchBefore, FilterOperationQuick.SearchBefore)
    /// 11 - EqualsNull (FilterOperatorDefinition.EqualsNull, FilterOperationQuick.EqualsNull)
    /// 12 - EqualsNotNull (FilterOperatorDefinition.EqualsNotNull, FilterOperationQuick.EqualsNotNull)
    /// 13 - NotEquals (FilterOperatorDefinition.NotEquals, FilterOperationQuick.NotEquals)  
    /// 14 - StartsWith (FilterOperatorDefinition.StartsWith, FilterOperationQuick.StartsWith)   
    /// 15 - EndsWith (FilterOperatorDefinition.EndsWith, FilterOperationQuick.EndsWith)
    /// 16 - In(FilterOperatorDefinition.In, FilterOperationQuick.In)
    /// 17 - NotIn(FilterOperatorDefinition.NotIn, FilterOperationQuick.NotIn)
    /// 18 - ArrayIn(FilterOperatorDefinition.ArrayIn, FilterOperationQuick.ArrayIn)
    /// 19 - ArrayNotIn(FilterOperatorDefinition.ArrayNotIn, FilterOperationQuick.ArrayNotIn)
    /// </summary>
    public enum OperatorIndex
    {
        /// <summary>
        /// Filter Equals bool.
        /// Definitions is FilterOperatorDefinition.EqualsBool.
        /// Quick search is FilterOperationQuick.EqualsBool.
        /// </summary>
        EqualsBool = 0,

        /// <summary>
        /// Filter Equals.
        /// </summary>
        Equals = 1,

        /// <summary>
        /// Filter Less than.
        /// </summary>
        LessThan = 2,

        /// <summary>
        /// Filter More Than.
        /// </summary>
        MoreThan = 3,
        /// <summary>
        /// The names 007's filter view models give Equals and MoreThan.
        /// </summary>
        Equal = Equals,
        Greater = MoreThan,

        /// <summary>
        /// Filter Contains.
        /// </summary>
        Contains = 4,

        /// <summary>
        /// Filter Not Contains.
        /// </summary>
        NotContains = 5,

        /// <summary>
        /// Filter Pattern.
        /// </summary>
        Pattern = 6,

        /// <summary>
        /// Filter Not Pattern.
        /// </summary>
        NotPattern = 7,

        /// <summary>
        /// Filter RegEx.
        /// </summary>
        RegEx = 8,

        /// <summary>
        /// Filter Search After.
        /// </summary>
        SearchAfter = 9,

        /// <summary>
        /// Filter Search Before.
        /// </summary>
        SearchBefore = 10,
        
        /// <summary>
        /// Filter EqualsNull.
        /// </summary>
        EqualsNull = 11,

        /// <summary>
        /// Filter Equals Not Null.
        /// </summary>
        EqualsNotNull = 12,

        /// <summary>
        /// Filter Not Equals.
        /// </summary>
        NotEquals = 13,

        /// <summary>
        /// Filter Starts With.
        /// </summary>
        StartsWith = 14,

        /// <summary>
        /// Filter Ends With.
        /// </summary>
        EndsWith = 15,

        /// <summary>
        /// Filter In (Comma separated list).
        /// </summary>
        In = 16,

        /// <summary>
        /// Filter Not In (Comma separated list).
        /// </summary>
        NotIn = 17,

        /// <summary>
        /// Filter In (Array list).
        /// </summary>
        ArrayIn = 18,

        /// <summary>
        /// Filter Not In (Array list).
        /// </summary>
        ArrayNotIn = 19,
    }
}
