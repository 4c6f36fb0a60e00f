/*
 * Resolves the IImageService for an entity type, given either as a runtime Type or as a generic
 * argument, always with an IDbItemBuilderFactory.
 */
namespace Domain.Services.Images {
    using Infrastructure.ORM;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    public interface IImageServiceResolver
    {
        /// <summary>
        /// Unlike the generic overload, the Type parameter has no compile-time DbParametricItem
        /// constraint.
        /// </summary>
        IImageService GetServiceFor(Type dbParametricItem, IDbItemBuilderFactory dbItemMapperBuilderFactory);

        IImageService GetServiceFor<TEntityType>(IDbItemBuilderFactory dbItemMapperBuilderFactory) where TEntityType : DbParametricItem;
     
    }
}
