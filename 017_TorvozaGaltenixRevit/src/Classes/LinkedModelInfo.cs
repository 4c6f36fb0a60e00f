/*
 * Holds one linked Revit model's name, path, link type id and room-bounding flag, all fixed at
 * construction, plus an inclusion flag that is the only property callers can change afterwards.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    public class LinkedModelInfo
    {
        public LinkedModelInfo(string name, string path, bool isIncluded, bool isRoomBounding, int revitLinkTypeId)
        {
            this.Name = name;
            this.IsIncluded = isIncluded;
            this.Path = path;
            this.IsRoomBounding = isRoomBounding;
            this.RevitLinkTypeId = revitLinkTypeId;
        }

        public bool IsIncluded { get; set; }

        public string Name { get; private set; }

        public string Path { get; private set; }

        public int RevitLinkTypeId { get; private set; }

        public bool IsRoomBounding { get; private set; }
    }
}
