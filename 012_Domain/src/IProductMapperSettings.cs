/*
 * Supplies a product mapper with what it reads: known currencies and the current one, composite
 * attribute records, responsibilities, status types, and classification entries available for
 * selected products.
 */
using Domain.CompositeAttributes;
using System.Collections.Generic;
namespace Domain
{

    public interface IProductMapperSettings
    {
        IList<string> Currencies { get; }

        string CurrentCurrency { get; }

        IList<CompositeAttribute> CompositeAttributes { get; }

        IList<Responsibility> Responsibilities { get; }

        IList<Responsibility> WritableResponsibilitiesForCurrentUser { get; }

        IList<ClassificationType> StatusTypes { get; }

        IList<ClassificationEntry> GetAvailableClassificationEntries(IEnumerable<Product> selectedProducts, ClassificationType classificationType);
    }
}
