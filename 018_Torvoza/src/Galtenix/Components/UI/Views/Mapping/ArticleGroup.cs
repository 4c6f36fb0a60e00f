/*
 * Pairs the planned and modelled side of one article row; IsMismatch stays false because the base
 * constructor gets no arguments.
 */
using Integration.Components;

namespace Galtenix.Components.UI.Views.Mapping
{
    public class ArticleGroup : Group
    {
        public PlannedArticle Planned { get; protected set; }
        public ModelledArticle Modelled { get; protected set; }

        public ArticleGroup(string modelledId, string modelledDescription, int modelledQuantity, string plannedId, string plannedDescription, int plannedQuantity)
            : base()
        {
            Planned = new PlannedArticle(plannedId, plannedDescription, plannedQuantity);
            Modelled = new ModelledArticle(modelledId, modelledDescription, modelledQuantity);
 
            // This runs after the base constructor's false default, so 3 modelled against 2
            // planned gives true.
            IsQuantityMismatch = modelledQuantity != plannedQuantity;
        }
    }
}
