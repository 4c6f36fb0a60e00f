namespace Torvoza.Galtenix.Revit.RevitServices
{
    using Autodesk.Revit.DB;
    using Classes;
    using Infrastructure.Syntax;
    using ArchitectureElement = Autodesk.Revit.DB.Architecture.Room;
    using MechanicalElement = Autodesk.Revit.DB.Mechanical.Space;

    public interface IDocumentCategoryCache
    {
        /// <summary>
        /// False until Refresh has run; the lookups below are only meaningful after that.
        /// </summary>
        bool Ready
        {
            get;
        }

        bool HasCategoryWithName(string name);
        bool HasCategoryWithId(int id);
        /// <summary>
        /// Rebuilds the cached category names and ids from the current command data; call again
        /// after categories change in the document.
        /// </summary>
        void Refresh(IRevitCommandData data);
    }

    public interface IRoomsProvider
    {
        /// <summary>
        /// Maybe carries the case where the element lies in no room, so callers must handle the
        /// empty result rather than expect null.
        /// </summary>
        Maybe<ArchitectureElement> DetermineRoomContaining(Element instance);
    }

    public interface ISpacesProvider
    {
        /// <summary>
        /// As with rooms, an element outside every space yields an empty Maybe.
        /// </summary>
        Maybe<MechanicalElement> DetermineSpaceContaining(Element instance);
    }
}
