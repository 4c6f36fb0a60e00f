/*
 * Holds everything one comparison row can show: the match result, the counts in the database and
 * in the model, the external and planned article and room, the occurrences on each side, the
 * attribute configuration, and the status code, message and icon. Attribute column values come
 * from GetValue. ExternalOccurrencesOnlyRowViewModel reads them from the external item through the
 * configuration, and GaltenixOccurrencesOnlyRowViewModel reads them from the database item.
 */
using System.Collections.Generic;
using System.Windows.Media;
using Domain;
using Frontend.WPF.PropertyChanged;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.ExternalDataSources.MatchResult.ResultTypes;
using Integration.Concepts.ExternalDataSources.Occurrences;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Concepts.Model;

namespace Desktop.Common.Occurrences.ExternalComparison.Rows.RowImplementations
{
    /// <summary>
    /// Common shape of every grid row. Derived constructors fill the protected setters, and
    /// GaltenixItem and ExternalItem hold whatever the current perspective shows in the item
    /// column.
    /// </summary>
    public class BaseRowViewModel : PropertyChangedImpl
    {
        public BaseRowViewModel()
        {
            // Both collections start empty, so rows that never set one, such as database-only rows
            // for ExternalInstances, give an empty list instead of null.
            Occurrences = new List<Occurrence>();
            ExternalInstances = new List<IExternalOccurrence>();
        }

        public IExternalItem ExternalItem { get; set; }
        public DbParametricItem GaltenixItem { get; set; }

        // can't edit the fields
        public bool IsReadOnly
        {
            get { return true; }
        }

        public IOccurrenceMatchResult MatchResult { get; protected set; }

        public int CountInDb { get; protected set; }

        public int CountInModel { get; protected set; }

        public IExternalArticle ExternalArticle { get; protected set; }

        public IExternalRoom ExternalRoom { get; protected set; }

        public IEnumerable<IExternalOccurrence> ExternalInstances { get; protected set; }

        public ImageSource Icon { get; protected set; }

        public IEnumerable<Occurrence> Occurrences { get; protected set; }

        public Article PlannedArticle { get; protected set; }

        public Room PlannedRoom { get; protected set; }

        public IAttributeConfiguration Configuration { get; protected set; }

        /// <summary>
        /// The code comes from the factory's table, and StatusToColorConverter maps it to a brush.
        /// </summary>
        public int StatusCode { get; protected set; }
        public string StatusMessage { get; protected set; }

        public virtual object GetValue(AttributeDefinition definition)
        {
            // The base row has no value for any attribute.
            return null;
        }
    }
}
