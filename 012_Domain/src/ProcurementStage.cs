namespace Domain
{
    /// <summary>
    /// Indicates at what stage in the procurement process an equipment article is in.
    /// </summary>
    public enum ProcurementStage
    {
        /// <summary>
        /// Stages in order; a stored zero means the article is not in procurement.
        /// </summary>
        NotInProcurement = 0,
        Tender = 1,
        Offer = 2,
        Agreement = 3,
        Order = 4,
        AdditionOrder = 5,
        /// <summary>
        /// Consignation ends either in error or completed.
        /// </summary>
        ConsingationError = 6,
        ConsingationComplete = 7
    }
}
