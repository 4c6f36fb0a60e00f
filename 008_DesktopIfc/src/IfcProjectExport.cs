/*
 * Exports all rooms of the current project into a newly built IFC model. It creates the IFC
 * project and a building storey, then loads the rooms with the configured attributes plus their
 * room level's color. For each room it writes a colored space sized by the room's program area,
 * places the spaces one after another along x, and links each room to its space through a sync
 * manager. The spaces are attached to the storey only after the loop, so a cancel leaves the
 * spaces created so far unattached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.WPF.Services;
using global::Ifc.Base;
using global::Ifc.Base.IfcClasses;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Desktop;
using Integration.Ifc.Configuration;
using Integration.Ifc.Room;

namespace Desktop.Ifc
{
    public class IfcProjectExport
    {
        private readonly RoomPropertyMapper mapper;
        private readonly IfcProjectWriter writer;
        private readonly IRoomIfcConfigurationManager configurationManager;
        private readonly IUserPermission userPermission;
        private readonly ISqlExecuter executer;
        private readonly IProject project;
        private readonly IDbItemBuilder<Room> builder;

        public IfcProjectExport(IfcProjectWriter writer, IRoomIfcConfigurationManager configurationManager, IUserPermission userPermission, ISqlExecuter executer, IProject project, RoomPropertyMapper mapper, IDbItemBuilder<Room> builder)
        {
            this.mapper = mapper;
            this.writer = writer;
            this.configurationManager = configurationManager;
            this.userPermission = userPermission;
            this.executer = executer;
            this.project = project;
            this.builder = builder;
        }

        public void ExportProject(ICancelableProgressNotifier notifier)
        {
            //Get configuration
            IAttributeConfiguration configuration = configurationManager.GetConfiguration();

            Integration.Desktop.SyncManager<IfcRoom, Room> sync = new Integration.Desktop.SyncManager<IfcRoom, Room>(configuration, userPermission, executer, new MessageBoxService(), "IFC");

            //Create project
            IfcProject project = writer.CreateProject(this.project.Name);
            // From here on, project means the new IfcProject, which hides the IProject field; that
            // is why the name above is read through this.project.
            IfcBuildingStorey buildingStorey = writer.CreateSpatialStructure(project);

            //Get rooms
            List<IAttributeDefinition> definitions = configuration.AllGaltenixDbAttributes.ToList();
            // The color attribute is added to the configured definitions so that the builder loads
            // it together with the rooms.
            AttributeDefinition colorDefinition = mapper.GetProperty<string>(r => r.RoomLevel.Color);
            definitions.Add(colorDefinition);
            IList<Room> rooms = builder.GetItems(definitions);

            //Progress
            notifier?.StartProgress(rooms.Count);

            //Buildingpieces
            List<IfcSpace> spaces = new List<IfcSpace>();
            double xStart = 0;
            double yStart = 0;

            //Add rooms
            foreach (Room room in rooms)
            {
                // Cancellation is checked before each room, and returning here skips
                // AddSpatialDecomposes.
                if (notifier != null && notifier.IsCanceled)
                {
                    return;
                }

                notifier?.Step();

                //Render
                //Color try to parse from roomlevel
                if (!StringToArgb(room.GetValue(colorDefinition) as string, out int r, out int g, out int b, out  int a))
                {
                    // A room without a parsable color falls back to white with alpha 1.
                    r = 255;
                    g = 255;
                    b = 255;
                    a = 1;
                }

                // The next space starts 400 units past the returned xNext (two halves of 400), so
                // an xNext of 1000 gives an xStart of 1400, while y stays 0 for every room.
                IfcSpace ifcSpace = writer.CreateSpace(project, Convert.ToDouble(room.ProgramArea), xStart, yStart, r, g, b, a, out var xNext);

                IfcRoom externalItem = new IfcRoom(ifcSpace);

                //Link
                sync.Link(room, externalItem, false, true, false);

                spaces.Add(ifcSpace);

                //Update next building XStart
                xStart = xNext + (400 / 2d) + (400 / 2d);
            }

            writer.AddSpatialDecomposes(buildingStorey, spaces);

        }

        /// <summary>
        /// Reads a 9-character string as #AARRGGBB without checking the first character, so
        /// "#FF336699" yields a 255, r 51, g 102 and b 153. A null or empty string, or any other
        /// length, returns false with all outputs 0, and non-hex digits make Convert.ToInt32 throw
        /// a FormatException that is not caught here.
        /// </summary>
        private static bool StringToArgb(string color, out int r, out int g, out int b, out int a)
        {
            r = 0;
            g = 0;
            b = 0;
            a = 0;

            if (string.IsNullOrEmpty(color) || color.Length != 9)
            {
                return false;
            }
            
            a = Convert.ToInt32(color.Substring(1, 2), 16);
            r = Convert.ToInt32(color.Substring(3, 2), 16);
            g = Convert.ToInt32(color.Substring(5, 2), 16);
            b = Convert.ToInt32(color.Substring(7, 2), 16);
            return true;
        }
    }
}
