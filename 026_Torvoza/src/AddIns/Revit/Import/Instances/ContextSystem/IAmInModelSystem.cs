/*
 * Read-only views of Revit model components and MEP systems, each with an id, a unique id, a
 * description and an optional discipline.
 */
using Autodesk.Revit.DB;
using Integration.Components.Concepts;
using Infrastructure.Syntax;
using System.Collections.Generic;
using Integration.Components;
using Integration.Components.Matching;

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

    public interface IAmInModelSystem
    {
        int Id { get; }
        string UniqueId { get; }
        string Description { get; }
        MEPSystem Revit { get; }
        IAmMaybe<Discipline> Discipline { get; }
        /// <summary>
        /// May be empty when the system has no base component.
        /// </summary>
        IAmMaybe<IAmInModelComponent> BaseComponent { get; }
        /// <summary>
        /// The only settable member, so a system's component list can be replaced after it is
        /// built.
        /// </summary>
        IEnumerable<IAmInModelComponent> Components { get; set; }
    }


    /// <summary>
    /// Splits a sequence into picked items and the rest; both type parameters are covariant.
    /// </summary>
    public interface IEnumerableDivided<out TPicked, out T>
    {
        IEnumerable<TPicked> Picked { get; }
        IEnumerable<T> Others { get; }
    }

    public interface ILinkedSystemsProvider
    {
        IEnumerable<SystemModelledVsPlanned> GetSystemLinks(IEnumerable<string> systemIds);
    }
}
