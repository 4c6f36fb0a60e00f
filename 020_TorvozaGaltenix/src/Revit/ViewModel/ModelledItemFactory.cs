/*
 * Turns a Revit ElementType into a ModelledItem result: it checks the type and its owning
 * document, wraps that document through DocumentFactory, and copies the unique id, name, category,
 * family name and a one-level-based flag into the item's core.
 */
#region Usings

using System;
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.Extensions;

#endregion

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public static class ModelledItemFactory
    {
        #region Public Methods

        public static Result<AddIns.ModelledItem> Create(ElementType type, string mainPathName)
        {
            if(type == null)
                throw new ArgumentNullException("type");
            if(type.Document == null)
                throw new ArgumentException("The type.Document property shouldn't be null.", "type");

            // The second argument is true when the type's document path differs from mainPathName;
            // string.Equals compares ordinally, so paths differing only in letter case count as
            // different. The handler passed to IfNotOK throws an ApplicationException carrying the
            // error.
            AddIns.Document doc = DocumentFactory.Create(type.Document,
                    !string.Equals(type.Document.PathName, mainPathName)).IfNotOK(
                    error => { throw new ApplicationException(error); });

            return Result.OK(new AddIns.ModelledItem(new AddIns.ModelledItem.Core
            {
                UniqueId = type.UniqueId,
                Name = type.Name,
                CategoryName = type.Category?.Name,
                FamilyName = type.CompatGetFamilyName(),
                IsOneLevelBasedFamily = (type is FamilySymbol) && (((FamilySymbol)type).Family?.FamilyPlacementType == FamilyPlacementType.OneLevelBased)
            }, doc));
        }

        #endregion
    }
}
