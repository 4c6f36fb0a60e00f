/*
 * Builds a ModelledItem from a Revit element type by pairing a core record of the type's identity,
 * name, category and family with a document wrapper.
 */
using System;
using AddIns;
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Autodesk.Revit.DB;

    public static class ModelledItemFactory
    {
        public static Result<ModelledItem> Create(ElementType type, string mainPathName)
        {
            if (type is null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            if (type.Document is null)
            {
                throw new ArgumentException(
                    $"The {nameof(type)}.{nameof(type.Document)} property shouldn't be null.",
                    nameof(type));
            }

            // The flag is true when the type's document path differs from mainPathName under an
            // ordinal, case-sensitive comparison. A failed document Result is rethrown as
            // ApplicationException instead of being returned.
            var document = DocumentFactory
                .Create(type.Document, !string.Equals(type.Document.PathName, mainPathName)).IfNotOK(error => throw new ApplicationException(error));


            // A type without a category gets a null CategoryName. IsOneLevelBasedFamily is true
            // only for family symbols whose family placement is one-level based.
            var itemCore = new ModelledItem.Core()
            {
                UniqueId = type.UniqueId,
                Name = type.Name,
                CategoryName = type.Category?.Name,
                FamilyName = type.CompatGetFamilyName(),
                IsOneLevelBasedFamily = type is FamilySymbol { Family.FamilyPlacementType: FamilyPlacementType.OneLevelBased },
            };

            var modelledItem = new ModelledItem(itemCore, document);

            return Result.OK(modelledItem);
        }
    }
}
