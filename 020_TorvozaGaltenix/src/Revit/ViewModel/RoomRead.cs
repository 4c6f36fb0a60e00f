/*
 * Captures a spatial element's name, number and unique id as plain strings that remain readable
 * without the Revit element.
 */
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class RoomRead
    {
        #region Methods

        /// <summary>
        /// A null room throws on the first property read.
        /// </summary>
        public static RoomRead Preserve(SpatialElement room)
        {            
            return new RoomRead 
            { 
                Name = room.Name, 
                Number = room.Number, 
                UniqueId = room.UniqueId
            };
        }

        #endregion

        #region Properties

        public string Name { get; set; }

        public string Number { get; set; }

        public string UniqueId { get; set; }

        #endregion
    }
}
