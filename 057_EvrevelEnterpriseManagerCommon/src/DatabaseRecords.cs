namespace Evrevel.Enterprise.Manager.Common
{
    /// <summary>An area of the project (one per converted project or sub-project).</summary>
    public class Area
    {
        public Area(string name, string path)
        {
            Name = name;
            Path = path;
            AreaId = -1;
        }

        public string Name { get; set; }
        public string Path { get; set; }
        /// <summary>Set by Database.AddArea.</summary>
        public int AreaId { get; set; }
    }

    /// <summary>A model: a discipline, its name and length unit.</summary>
    public class Model
    {
        public Model(string discipline, string name, string units)
        {
            Discipline = discipline;
            Name = name;
            Units = units;
            ModelId = -1;
        }

        public string Discipline { get; set; }
        public string Name { get; set; }
        public string Units { get; set; }
        /// <summary>Set by Database.AddModel.</summary>
        public int ModelId { get; set; }
    }

    /// <summary>A zone: the source a model came from, in an area.</summary>
    public class Zone
    {
        public Zone(string path, string name, ZoneType type)
        {
            Path = path;
            Name = name;
            Type = type;
            ZoneId = -1;
            AreaId = -1;
            ModelId = -1;
        }

        public string Path { get; set; }
        public string Name { get; set; }
        public ZoneType Type { get; set; }
        public int AreaId { get; set; }
        public int ModelId { get; set; }
        /// <summary>Set by Database.AddZone.</summary>
        public int ZoneId { get; set; }
    }

    /// <summary>
    /// An object of the model (by its GUID and type), under a parent item, with the id (XmpId)
    /// that its exported geometry carries.
    /// </summary>
    public class PlantItem
    {
        public PlantItem(string guid, string type)
        {
            Guid = guid;
            Type = type;
            PlantItemId = -1;
            ParentId = -1;
            ModelId = -1;
        }

        public string Guid { get; set; }
        public string Type { get; set; }
        public int ParentId { get; set; }
        public int ModelId { get; set; }
        public int XmpId { get; set; }
        /// <summary>Set by Database.AddPlantItem.</summary>
        public int PlantItemId { get; set; }
        /// <summary>Id of the item's triangle-set geometry (-1: none); set by the geometry association.</summary>
        public int GeometryId { get; set; } = -1;
        /// <summary>Id of the item's face-set geometry (-1: none).</summary>
        public int FaceSetId { get; set; } = -1;
    }

    /// <summary>A named, typed value of a plant item.</summary>
    public class Attribute
    {
        public Attribute(string name, string type, string value, int plantItemId)
        {
            Name = name;
            Type = type;
            Value = value;
            PlantItemId = plantItemId;
        }

        public string Name { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }
        public int PlantItemId { get; set; }
    }
}
