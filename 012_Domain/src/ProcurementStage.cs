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
        ConsingationComplete = 7,
        // The names 062's occurrence list gives the stages it draws with the same icons as 014's
        // ProcurementIconProvider (IDT_TENDER ... IDT_PACKAGE); NotDecided is the start its property
        // pane compares against.
        NotDecided = NotInProcurement,
        OfferTender = Tender,
        OfferRequest = Offer,
        OfferAgreement = Agreement,
        OfferOrderMain = Order,
        OfferOrderSide = AdditionOrder,
        DeliveryDifference = ConsingationError,
        Procurement = ConsingationComplete
    }
}
