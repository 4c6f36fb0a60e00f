/*
 * Exposes read-only lists for products: currency strings, status ClassificationTypes and the
 * responsibilities the current user can write.
 */
namespace Domain.Services.Products
{
    using Domain;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    public interface IProductDisplayablePropertyMapperSettings
    {
        IEnumerable<string> Currencies { get; }

        IEnumerable<ClassificationType> StatusTypes { get; }
        IEnumerable<Responsibility> WritableResponsibilitiesForCurrentUser { get; }
    }
}
