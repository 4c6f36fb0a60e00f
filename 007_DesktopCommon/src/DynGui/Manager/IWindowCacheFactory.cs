namespace Desktop.Common.DynGui.Manager
{
	using Domain.DynGui;

	public interface IWindowCacheFactory
	{
		/// <summary>
		/// Each method returns the window cache for one area.
		/// </summary>
		WindowCache GetArticleCache();
		WindowCache GetArticleInstanceCache();
		WindowCache GetArticleTypeCache();
		WindowCache GetFunctionProgramCache();
		WindowCache GetRdsCache();
		WindowCache GetReportCache();
		WindowCache GetPurchaseAndConsignationCache();
		WindowCache GetPurchaseOnlyCache();
		WindowCache GetConsignationOnlyCache();
        /// <summary>
        /// The remaining methods return caches for the Midafen and System areas.
        /// </summary>
        WindowCache GetMidafenCache();
        WindowCache GetSystemCache();
        WindowCache GetRoomSurfaceTreatmentCache();
    }
}
