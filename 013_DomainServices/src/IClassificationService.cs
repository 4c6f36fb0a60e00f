/*
 * Contract for listing the classification entries of a type, either in general or for a selection
 * of items of any parametric entity type.
 */
using System.Collections.Generic;
using Infrastructure.ORM;

namespace Domain.Services
{
    public interface IClassificationService
    {
        /// <summary>
        /// The permission level defaults to Read. TSourceEntity has to derive from DbParametricItem
        /// and have a parameterless constructor.
        /// </summary>
        IEnumerable<ClassificationEntry> GetAvailableClassificationEntriesForResponsibility<TSourceEntity>(IEnumerable<TSourceEntity> selectedItems, ClassificationType classificationType, PermissionLevel forPermissionLevel = PermissionLevel.Read) where TSourceEntity : DbParametricItem, new();

        IEnumerable<ClassificationEntry> GetAvailableClassificationEntries<TSourceEntity>(IEnumerable<TSourceEntity> selectedItems, ClassificationType classificationType) where TSourceEntity : DbParametricItem, new();

        IEnumerable<ClassificationEntry> GetAvailableClassificationEntries(ClassificationType classificationType);
    }
}
