/*
 * Describes a component found in the Revit model: its integer and unique ids, a description, the
 * underlying Element and an optional discipline.
 */
using Infrastructure.Syntax;
using Integration.Components.Concepts;
using Autodesk.Revit.DB;

namespace AddIns.Revit.Import.Instances.ContextSystem
{
    public interface IAmInModelComponent
    {
        int Id { get; }
        string UniqueId { get; }
        string Description { get; }
        Element Revit { get; }
        IAmMaybe<Discipline> Discipline { get; }
    }
}
