/*
 * Describes an MEP system found in the Revit model by its ids and description. It also gives the
 * MEPSystem element, an optional discipline, an optional base component and its member components.
 */
using System.Collections.Generic;
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Autodesk.Revit.DB;

namespace AddIns.Revit.Import.Instances.ContextSystem
{
    public interface IAmInModelSystem
    {
        int Id { get; }
        string UniqueId { get; }
        string Description { get; }
        MEPSystem Revit { get; }
        IAmMaybe<Discipline> Discipline { get; }
        IAmMaybe<IAmInModelComponent> BaseComponent { get; }
        IEnumerable<IAmInModelComponent> Components { get; }
    }
}
