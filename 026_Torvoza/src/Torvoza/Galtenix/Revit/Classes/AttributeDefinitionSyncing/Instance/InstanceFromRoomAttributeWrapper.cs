/*
 * Reads the wrapped external attribute from the room a family instance leads from, preferring the
 * phase of the active view. A two-step Maybe chain first resolves the room and keeps the
 * instance's document beside it, then hands both to RevitUtils.GetElementValue. An empty
 * ElementValue is the fallback result. Writing back is not supported.
 */
using System;
using System.Linq;
using Autodesk.Revit.Creation;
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
    public class InstanceFromRoomAttributeWrapper : AbstractCustomAttributeDefinition
    {
        private readonly IExternalAttributeDefinition attribute;

        /// <summary>
        /// The id is "from_room_" plus the attribute's StringId, and the label is group label and
        /// label joined by ": ". For StringId "area", GroupLabel "Room" and Label "Area", that
        /// gives "from_room_area" and "Room: Area". The last argument is fixed to true rather than
        /// taken from the attribute.
        /// </summary>
        public InstanceFromRoomAttributeWrapper(IExternalAttributeDefinition attribute)
            : base("from_room_" + attribute.StringId, attribute.GroupLabel + ": " + attribute.Label, Languages.Language.GetLang("LANG_FROM_ROOM"), true)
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
                                      // workaround to find FromRoom of the current phase
                                      // https://stackoverflow.com/questions/13617308/revit-api-how-to-get-from-room-method-get-the-right-from-room-when-family-has/13893203#13893203
                                      ElementId currentPhaseId = fi.Document.ActiveView?.get_Parameter(BuiltInParameter.VIEW_PHASE)?.AsElementId();
                                      // FirstOrDefault yields null when the view's phase id
                                      // matches no phase in the document. That null sends the
                                      // lookup to the fallback below, just as a missing active
                                      // view or phase parameter does.
                                      Phase phase = currentPhaseId != null ? fi.Document.Phases.Cast<Phase>().FirstOrDefault(p => p.Id == currentPhaseId) : null;
                                      
                                      // fallback if not specified, use FromRoom of last phase
                                      Autodesk.Revit.DB.Architecture.Room room = phase != null ? fi.get_FromRoom(phase) : fi.FromRoom;
                                      // The document travels with the room so that the next step
                                      // can pass it to RevitUtils without going back to the
                                      // instance.
                                      return new { FromRoom = room, fi.Document };
                                  }))
                             .Take(fi =>
                             {
                                 if (fi.FromRoom == null)
                                     return null;

                                 // The room's document is taken to be the instance's own document
                                 // here.
                                 return RevitUtils.GetElementValue(fi.Document, fi.FromRoom, attribute, getValueAsRequestType);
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
