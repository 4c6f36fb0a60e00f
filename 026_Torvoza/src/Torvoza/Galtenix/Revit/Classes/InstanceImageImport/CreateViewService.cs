/*
 * Builds one service per viewing direction that names a family instance's image view, then either
 * finds that view in the document or defers its creation. Factory maps the top position to a
 * plan-view creator and the four side positions to section-view creators, each paired with a
 * lowercase alias that ends the view name. GetViewPlaceholder builds the name from the symbol, the
 * containing room and the occurrence id, and looks it up by exact name. It returns either the
 * existing view or a creation callback that a caller later runs inside its own transaction.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Infrastructure.Extensions;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.RevitServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Revit.Classes.InstanceImageImport
{
    public class CreateViewService
    {
        private readonly IRoomsProvider roomInfoProvider;
        private readonly IGetViewByName retrieveView;
        private readonly ICreateView createView;
        private readonly string viewTypeAlias;
        
        /// <summary>
        /// This is the entry point for callers, since the constructor is protected. The factory
        /// holds the document and room provider shared by all five services.
        /// </summary>
        public static Factory CreateFactory(IRoomsProvider roomInfoProvider, Document currentDocument)
        {
            return new Factory(currentDocument, roomInfoProvider);
        }

        protected CreateViewService(IRoomsProvider roomInfoProvider, IGetViewByName retrieveView, ICreateView createView, string viewTypeAlias)
        {
            this.roomInfoProvider = roomInfoProvider;
            this.retrieveView = retrieveView;
            this.createView = createView;
            this.viewTypeAlias = viewTypeAlias;
        }

        public ViewPlaceholder GetViewPlaceholder(FamilyInstance instance, string galtenixOccurrenceId)
        {
            var viewName = GetUniqueName(instance, galtenixOccurrenceId);
            var existingView = retrieveView.TryGetViewByName(viewName);
            // When no view carries the name yet, nothing is created here; the placeholder's
            // callback creates it once the caller supplies a transaction.
            if (!existingView.HasValue)
            {
                return new ViewPlaceholder()
                {
                    Name = viewName,
                    CreateMethod = tx => createView.CreateView(tx, instance, viewName)
                };
            }

            return new ViewPlaceholder()
            {
                Name = viewName,
                ExistingView = existingView
            };
        }

        private string GetUniqueName(FamilyInstance instance, string galtenixOccurrenceId)
        {
            var roomInfo = roomInfoProvider.DetermineRoomContaining(instance);

            var x = new {
                Id = galtenixOccurrenceId,
                Name = instance.Symbol.Name,
                RoomName = roomInfo.Take(room => room.Name).Else(() => "UnnamedRoom")
            };
            
            // For symbol "Chair", no containing room and occurrence id "42", the top service
            // yields "Chair_UnnamedRoom_42_top". The alias keeps the five directions of one
            // instance distinct.
            string viewname = x.Name + "_" + x.RoomName + "_" + x.Id + "_" + viewTypeAlias;
            return viewname;
        }

        public class Factory
        {
            private readonly Document currentDocument;
            private readonly IRoomsProvider roomInfoProvider;

            /// <summary>
            /// Keys match the five cases in Create, so the aliases[position] lookups there cannot
            /// throw KeyNotFoundException.
            /// </summary>
            private static readonly Dictionary<ViewerPosition, string> aliases = new Dictionary<ViewerPosition, string>
            {
                { ViewerPosition.Top, "top"},
                { ViewerPosition.Front, "front"},
                { ViewerPosition.Right, "right"},
                { ViewerPosition.Back, "back"},
                { ViewerPosition.Left, "left"}
            };

            public Factory(Document currentDocument, IRoomsProvider roomInfoProvider)
            {
                this.roomInfoProvider = roomInfoProvider;
                this.currentDocument = currentDocument;
            }

            public CreateViewService Create(ViewerPosition position)
            {
                switch (position)
                {
                    case ViewerPosition.Top:
                        
                        return new CreateViewService(roomInfoProvider, new GetViewByName(currentDocument), new CreatePlanView(currentDocument), aliases[position]);

                    case ViewerPosition.Front:
                    case ViewerPosition.Right:
                    case ViewerPosition.Back:
                    case ViewerPosition.Left:
                        return new CreateViewService(roomInfoProvider, new GetViewByName(currentDocument), new CreateSectionView(currentDocument, position), aliases[position]);

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
}
