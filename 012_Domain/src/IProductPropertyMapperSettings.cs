/*
 * Settings the product mapping reads from: the current currency, composite attributes, status
 * types and the responsibilities the user may write, plus classification entries computed for a
 * product selection.
 */
using System.Collections.Generic;
using Domain.CompositeAttributes;

namespace Domain
{
    /// <summary>
    /// The values the product mapping offers as choices.
    /// </summary>
    public interface IProductPropertyMapperSettings
    {
        string CurrentCurrency { get; }
        IEnumerable<CompositeAttribute> CompositeAttributes { get; }
        IEnumerable<ClassificationType> StatusTypes { get; }
        IEnumerable<Responsibility> WritableResponsibilitiesForCurrentUser { get; }
        IEnumerable<ClassificationEntry> GetAvailableClassificationEntries(IEnumerable<Product> selectedProducts, ClassificationType classificationType);
    }
}
