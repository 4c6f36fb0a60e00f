/*
 * Defines concrete item kinds for the mapping views, each adding only a constructor that forwards
 * its arguments to SingleItem, ModelledBase or PlannedBase. Since they add no state, code working
 * with these items can tell a linked, not linked or other-type instance, or a modelled or planned
 * article or occurrence, only by its type.
 */
using Autodesk.Revit.DB;



namespace Galtenix.Components.UI.Views.Mapping
{
    /// <summary>
    /// The id and description pass to SingleItem unchanged.
    /// </summary>
    public class LinkedInstance : SingleItem
    {
        public LinkedInstance(string id, string description)
            : base(id, description)
        {
            
        }

    }

    public class NotLinkedInstance : SingleItem
    {
      

        public NotLinkedInstance(string id, string descripion)
            : base(id, descripion)
        {            
        }
    }

    public class OtherTypeInstance : SingleItem
    {
        public OtherTypeInstance(string id, string descripion)
            : base(id,descripion)
        {
        }
    }

    /// <summary>
    /// The count passes to the base as given, with no check here for zero or negative values.
    /// </summary>
    public class ModelledArticle : ModelledBase
    {

        public ModelledArticle(string id, string description, int count)
            : base(id, description,count)
        {
        }
    }

    public class PlannedArticle : PlannedBase
    {
        public PlannedArticle(string articleId, string description, int count)
            : base(articleId, description, count)
        {
        }


    }

    public class ModelledOccurrence : ModelledBase
    {
        public ModelledOccurrence(string occurrenceId, string description, int count)
            : base(occurrenceId,description,count)
        {
        }
    }


    /// <summary>
    /// Planned occurrences pair with ModelledOccurrence the way PlannedArticle pairs with
    /// ModelledArticle.
    /// </summary>
    public class PlannedOccurrence : PlannedBase
    {
        public PlannedOccurrence(string occurrenceId, string description, int count)
            : base(occurrenceId, description, count)
        {
        }       
    }
}
