/*
 * Reads the wrapped external attribute from the room a family instance leads to, preferring the
 * phase of the active view. The first Maybe step resolves the room and keeps the instance's
 * document beside it, and the second hands both to RevitUtils.GetElementValue. An empty
 * ElementValue is the fallback result. Writing back is not supported.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.RevitServices;
using Document = Autodesk.Revit.DB.Document;
using FamilyInstance = Autodesk.Revit.DB.FamilyInstance;
using Languages;
using Phase = Autodesk.Revit.DB.Phase;
using Room = Autodesk.Revit.DB.Architecture.Room;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance
{
    public class InstanceToRoomAttributeWrapper : AbstractCustomAttributeDefinition
    {
        private readonly IExternalAttributeDefinition attribute;

        /// <summary>
        /// The id is "to_room_" plus the attribute's StringId, and the label is group label and
        /// label joined by ": ". For StringId "area", GroupLabel "Room" and Label "Area", that
        /// gives "to_room_area" and "Room: Area". The last argument is fixed to true.
        /// </summary>
        public InstanceToRoomAttributeWrapper(IExternalAttributeDefinition attribute)
            : base("to_room_" + attribute.StringId, attribute.GroupLabel + ": " + attribute.Label, Languages.Language.GetLang("LANG_TO_ROOM"), true)
        {
            this.attribute = attribute;
        }

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            return
                Ignore<Autodesk.Revit.Exceptions.InvalidOperationException>.Get(() =>
                        Maybe.AThingOrNull(fromObject as FamilyInstance)
                                  .Take(fi =>
                                  {
                                      // workaround to find ToRoom of the current phase
                                      // https://stackoverflow.com/questions/13617308/revit-api-how-to-get-from-room-method-get-the-right-from-room-when-family-has/13893203#13893203
                                      ElementId currentPhaseId = fi.Document.ActiveView?.get_Parameter(BuiltInParameter.VIEW_PHASE)?.AsElementId();
                                      // When the active view is missing, has no phase parameter,
                                      // or names a phase not in the document, phase stays null.
                                      // The lookup then uses the fallback below.
                                      Phase phase = currentPhaseId != null ? fi.Document.Phases.Cast<Phase>().FirstOrDefault(p => p.Id == currentPhaseId) : null;

                                      // fallback if not specified, use ToRoom of last phase
                                      Autodesk.Revit.DB.Architecture.Room room = phase != null ? fi.get_ToRoom(phase) : fi.ToRoom;
                                      // The document is carried with the room so that the next
                                      // step needs nothing more from the instance.
                                      return new { ToRoom = room, fi.Document };
                                  }))
                             .Take(fi =>
                             {
                                 if (fi.ToRoom == null)
                                     return null;

                                 // The room's document is taken to be the instance's own document
                                 // here.
                                 return RevitUtils.GetElementValue(fi.Document, fi.ToRoom, attribute, getValueAsRequestType);
                             })
                             .Else(() => new ElementValue(null));
        }

        /// <summary>
        /// Read-only: the attribute is only read from the model instance.
        /// </summary>
        public override bool SetValueTo(object toObject, ElementValue value)
        {
            // Any attempt to write through this definition throws.
            throw new System.NotSupportedException();
        }
    }
}
