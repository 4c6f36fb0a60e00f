/*
 * Builds the window cache for one purchase document type and sets its translated label. It copies,
 * from a wider cache, those flags whose placement matches the type. The order and consignation
 * order types share one label and one flag set, filled with order flags first and consignation
 * order flags after them. Any other type leaves the label unset and adds no flags.
 */
using Languages;

namespace Domain.DynGui
{
    public class PurchaseCache : WindowCache
    {
        public PurchaseCache(string type, WindowCache tenderCache)
            : base(null, true)
        {
            switch (type)
            {
                case "tender":
                    Label = Language.GetLang("LANG_TENDER");
                    AddFlagsWithPlacement(tenderCache, type);
                    break;
                case "agreement":
                    Label = Language.GetLang("LANG_AGREEMENT");
                    AddFlagsWithPlacement(tenderCache, type);
                    break;
                case "offer":
                    Label = Language.GetLang("LANG_OFFER");
                    AddFlagsWithPlacement(tenderCache, type);
                    break;
                case "order":
                case "consignation_order":
                    Label = Language.GetLang("LANG_ORDER");
                    AddFlagsWithPlacement(tenderCache, "order");
                    AddFlagsWithPlacement(tenderCache, "consignation_order");
                    break;
            }
        }

        /// <summary>
        /// Helper to add all flags with given placement
        /// </summary>
        /// <param name="tenderCache">the wide tender/purchase/consignation cache</param>
        /// <param name="placement">the placement the flags have to have</param>
        private void AddFlagsWithPlacement(WindowCache tenderCache, string placement)
        {
            // Flags are added in the order the wider cache returns them for the placement.
            foreach (var flag in tenderCache.GetFlagsWithPlacement(placement))
            {
                AddFlag(flag);
            }
        }
    }
}
