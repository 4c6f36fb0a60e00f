/*
 * Describes one linked model by name, path, link type id and flags for room bounding and design
 * options. Every value is fixed at construction except IsIncluded, which stays settable so the
 * inclusion choice can change afterwards.
 */
namespace Torvoza.Galtenix.Revit.Classes
{
    public class LinkedModelInfo
    {
        public LinkedModelInfo(string name, string path, bool isIncluded, bool isRoomBounding, int revitLinkTypeId, bool hasDesignOptions)
        {
            this.Name = name;
            this.IsIncluded = isIncluded;
            this.Path = path;
            this.IsRoomBounding = isRoomBounding;
            this.RevitLinkTypeId = revitLinkTypeId;
            this.HasDesignOptions = hasDesignOptions;
        }


        public bool IsIncluded
        {
            get; set;
        }

        public string Name { get; }

        public string Path { get; }

        public int RevitLinkTypeId { get; }

        public bool IsRoomBounding { get; }

        public bool HasDesignOptions { get; }
    }
}
