/*
 * Builds a ModelledInstance from a Revit element's UniqueId, its modelled element type and a
 * document descriptor. A null element yields an error Result, while nested factory failures throw
 * ApplicationException.
 */
using System;
using AddIns;
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.RevitServices;
namespace Torvoza.Galtenix.Revit.ViewModel
{
    public static class ModelledInstanceFactory
    {
        public static Result<ModelledInstance> Create(Element instance, string mainPathName)
        {
            if ((instance == null))
            {
                return Result<ModelledInstance>.Error(String.Format("{0} is not a valid argument", "instance"));
            }
            var item = ModelledItemFactory.Create(instance.GetElementType(), mainPathName).IfNotOK(error => { throw new ApplicationException(error);});
            // The flag is true whenever the element's document path differs from mainPathName, for
            // example an element from a separately loaded file.
            var document = DocumentFactory.Create(instance.Document, instance.Document.PathName != mainPathName).IfNotOK(error => {throw new ApplicationException(error);});
            return Result.OK(new ModelledInstance(instance.UniqueId, item, document));
        }
    }
}
