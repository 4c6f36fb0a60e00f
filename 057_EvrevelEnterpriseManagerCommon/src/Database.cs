using System;
using System.Collections.Generic;

namespace Evrevel.Enterprise.Manager.Common
{
    /// <summary>
    /// The project's object database: areas, models, zones, plant items with their attributes and
    /// the association of each plant item with its exported geometry. Rows get ids as they are
    /// added (from 1, per table); rows added after Begin and not committed are dropped by Close.
    /// The rows are kept by this object while it is open.
    /// </summary>
    public class Database
    {
        private string fileName;
        private Project project;
        private readonly List<Area> areas = new List<Area>();
        private readonly List<Model> models = new List<Model>();
        private readonly List<Zone> zones = new List<Zone>();
        private readonly List<PlantItem> plantItems = new List<PlantItem>();
        private readonly List<Attribute> attributes = new List<Attribute>();
        private int[] mark;

        public string FileName { get { return fileName; } }
        public Project Project { get { return project; } }
        public IList<Area> Areas { get { return areas.AsReadOnly(); } }
        public IList<Model> Models { get { return models.AsReadOnly(); } }
        public IList<Zone> Zones { get { return zones.AsReadOnly(); } }
        public IList<PlantItem> PlantItems { get { return plantItems.AsReadOnly(); } }
        public IList<Attribute> Attributes { get { return attributes.AsReadOnly(); } }
        public bool IsOpen { get { return fileName != null; } }

        public void Open(string fileName)
        {
            if (fileName == null)
                throw new ArgumentNullException("fileName");
            this.fileName = fileName;
        }

        /// <summary>Starts the database empty.</summary>
        public void CreateTables()
        {
            CheckOpen();
            areas.Clear();
            models.Clear();
            zones.Clear();
            plantItems.Clear();
            attributes.Clear();
            mark = null;
        }

        public void Begin()
        {
            CheckOpen();
            mark = new[] { areas.Count, models.Count, zones.Count, plantItems.Count, attributes.Count };
        }

        public void Commit()
        {
            CheckOpen();
            mark = null;
        }

        /// <summary>Drops what was added since an uncommitted Begin, then closes.</summary>
        public void Close()
        {
            if (mark != null)
            {
                areas.RemoveRange(mark[0], areas.Count - mark[0]);
                models.RemoveRange(mark[1], models.Count - mark[1]);
                zones.RemoveRange(mark[2], zones.Count - mark[2]);
                plantItems.RemoveRange(mark[3], plantItems.Count - mark[3]);
                attributes.RemoveRange(mark[4], attributes.Count - mark[4]);
                mark = null;
            }
            fileName = null;
        }

        public void AddProject(Project project)
        {
            CheckOpen();
            this.project = project;
        }

        public void AddArea(Area area)
        {
            CheckOpen();
            areas.Add(area);
            area.AreaId = areas.Count;
        }

        public void AddModel(Model model)
        {
            CheckOpen();
            models.Add(model);
            model.ModelId = models.Count;
        }

        public void AddZone(Zone zone)
        {
            CheckOpen();
            zones.Add(zone);
            zone.ZoneId = zones.Count;
        }

        public void AddPlantItem(PlantItem plantItem)
        {
            CheckOpen();
            plantItems.Add(plantItem);
            plantItem.PlantItemId = plantItems.Count;
        }

        public void AddAttribute(Attribute attribute)
        {
            CheckOpen();
            attributes.Add(attribute);
        }

        /// <summary>Gives the plant item with this XmpId in this model its geometry.</summary>
        public void UpdatePlantItemGeometryAssociation(int geometryId, int xmpId, int modelId)
        {
            UpdatePlantItemGeometryAssociationExt(geometryId, -1, xmpId, modelId);
        }

        /// <summary>
        /// Gives the plant item with this XmpId in this model its triangle-set and face-set geometry;
        /// an id of -1 leaves that geometry as it was.
        /// </summary>
        public void UpdatePlantItemGeometryAssociationExt(int geometryId, int faceSetId, int xmpId, int modelId)
        {
            CheckOpen();
            foreach (PlantItem item in plantItems)
            {
                if (item.XmpId == xmpId && item.ModelId == modelId)
                {
                    if (geometryId != -1)
                        item.GeometryId = geometryId;
                    if (faceSetId != -1)
                        item.FaceSetId = faceSetId;
                }
            }
        }

        /// <summary>
        /// Links the connection points of connected items. This database keeps no connection points
        /// (no step adds any), so there is nothing to link.
        /// </summary>
        public void MapConnectionPoints()
        {
            CheckOpen();
        }

        private void CheckOpen()
        {
            if (fileName == null)
                throw new InvalidOperationException("The project database is not open.");
        }
    }
}
