/*
 * Describes one linked Revit model: its name, path, link type id, and whether it is room bounding
 * or has design options, all fixed at construction. Only IsIncluded can be changed afterwards.
 */
using System;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class LinkedModelInfo
    {
        public LinkedModelInfo(string name, string path, bool isIncluded, bool isRoomBounding, int revitLinkTypeId, bool hasDesignOptions)
        {
            Name = name;
            IsIncluded = isIncluded;
            Path = path;
            IsRoomBounding = isRoomBounding;

            RevitLinkTypeId = revitLinkTypeId;
            HasDesignOptions = hasDesignOptions;
        }

        public bool IsIncluded { get; set; }

        public String Name { get; }

        public String Path { get; }

        public int RevitLinkTypeId { get; }

        public bool IsRoomBounding { get; }

        public bool HasDesignOptions { get; }

    }
}
