/*
 * A WCF service with a single service instance lets another process open windows in this
 * application for rooms, standard rooms, equipment lists and articles given by numeric ids. Each
 * operation sets processId to the current process id first, loads the entities against the stored
 * project, and returns false with an errMsg when loading fails or the room's RFP type is Other.
 * Otherwise it asks the shell to open the matching window and returns true. GetInstance keeps the
 * first instance it creates, so later shell and project arguments are ignored.
 */
namespace Torvoza.Galtenix.WCF
{
    using System;
    using System.Diagnostics;
    using System.ServiceModel;

    // Service class that implements the service contract.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class WcfServiceProvider : IModelToDbWcfProxy
    {
        public const string BASE_ADDRESS = "net.pipe://localhost/galteNix/BaseClient";
        public const string END_POINT_SELECTION_MANAGER = "RoomWindowManager";

        public const int SW_RESTORE = 9;

        /// <summary>
        /// Holds the single instance returned by GetInstance.
        /// </summary>
        private static WcfServiceProvider serviceInstance;

        private readonly Classes.IMainWindowMethods shell;
        private readonly Classes.Project project;

        private WcfServiceProvider(Classes.IMainWindowMethods shell, Classes.Project project)
        {
            this.shell = shell;
            this.project = project;
        }

        /// <summary>
        /// Creates the instance on the first call only; it does no locking.
        /// </summary>
        public static WcfServiceProvider GetInstance(Classes.IMainWindowMethods roomManager, Classes.Project project)
        {
            return serviceInstance ?? (serviceInstance = new WcfServiceProvider(roomManager, project));
        }

        /// <summary>
        /// Opens the RDS for room with associated id
        /// </summary>
        /// <returns>true if openeing of the room succeeded</returns>
        public bool TryOpenRDSByRoomId(int roomId, out int processId, out string errMsg)
        {
            errMsg = string.Empty;

            // Set before any check, so the caller receives the process id even when the method
            // returns false.
            processId = Process.GetCurrentProcess().Id;

            var room = new Classes.Room(roomId, project);
            if (!room.Load())
            {
                errMsg = "Room is not found. Please make sure that you are connected to the right project.";
                return false;
            }

            // A room whose RFP type is Other is reported as having no RDS, and no window opens.
            if (room.RFPType != Domain.RFP2015RFPType.Other)
            {
                shell.OpenRFPWindow(room);
            }
            else
            {
                errMsg = "RDS is not created for this room";
                return false;
            }
            return true;
        }


        /// <summary>
        /// Opens the RDS for standard room with associated id
        /// </summary>
        /// <returns>true if openeing of the room succeeded</returns>
        public bool TryOpenRDSByStandardRoomId(int roomId, out int processId, out string errMsg)
        {
            errMsg = string.Empty;

            processId = Process.GetCurrentProcess().Id;

            // Same flow as TryOpenRDSByRoomId, loading a StandardRoom instead of a Room.
            var room = new Classes.StandardRoom(roomId, project);
            if (!room.Load())
            {
                errMsg = "Room is not found. Please make sure that you are connected to the right project.";
                return false;
            }

            if (room.RFPType != Domain.RFP2015RFPType.Other)
            {
                shell.OpenRFPWindow(room);
            }
            else
            {
                errMsg = "RDS is not created for this room";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the equipment window for the room and mark the equipment that have Article with associated Id
        /// </summary>
        /// <returns>true if openeing, and marking of the rooms succeeded</returns>
        public bool OpenEquipmentWindowAndSelectOccurrences(int roomId, int equipmentListId, int articleId, out int processId, out string errMsg)
        {
            errMsg = string.Empty;

            processId = Process.GetCurrentProcess().Id;

            // Both are constructed before loading; the room is checked first, so if both are
            // missing the room message is returned.
            var room = new Classes.Room(roomId, project);
            var article = new Classes.Article(articleId, project);
            if (!room.Load())
            {
                errMsg = "Room is not found. Please make sure that you are connected to the right project.";
                return false;
            }

            if (!article.Load())
            {
                errMsg = "Item is not found. Please make sure that you are connected to the right project.";
                return false;
            }

            // The list id is turned into an equipment type, and the room's RFP type for that list
            // decides whether the window opens.
            var equipmentType = project.RoomPreferencesManager.EquipmentListTypeByID(equipmentListId);
            if (room.EquipmentTypeFor(equipmentType) != Domain.RFP2015RFPType.Other)
            {
                shell.OpenRoomEquipmentWindow(room, equipmentType, article);
            }
            else
            {
                errMsg = "RDS is not created for this room";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Opens the equipment window for the room and marks the equipment occurence with it's associated quantityId
        /// </summary>
        /// <returns>true if openeing of the room succeeded</returns>
        public bool OpenEquipmentWindowAndSelectOccurrence(int roomId, int equipmentListId, int articleId, int quantityId, out int processId, out string errMsg)
        {
            errMsg = string.Empty;

            processId = Process.GetCurrentProcess().Id;

            var room = new Classes.Room(roomId, project);
            var article = new Classes.Article(articleId, project);
            if (!room.Load())
            {
                errMsg = "Room is not found. Please make sure that you are connected to the right project.";
                return false;
            }
            // The article is loaded only to confirm it exists; the shell receives articleId and
            // quantityId rather than the loaded article.
            if (!article.Load())
            {
                errMsg = "Item is not found. Please make sure that you are connected to the right project.";
                return false;
            }

            var equipmentType = project.RoomPreferencesManager.EquipmentListTypeByID(equipmentListId);
            if (room.EquipmentTypeFor(equipmentType) != Domain.RFP2015RFPType.Other)
            {
                shell.OpenRoomEquipmentWindow(room, equipmentType, articleId, quantityId);
            }
            else
            {
                errMsg = "RDS is not created for this room";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Opens the equipment window for the room specified
        /// </summary>
        /// <returns>true if opening succeeded</returns>
        public bool OpenEquipmentWindow(int roomId, int equipmentListId, out int processId, out string errMsg)
        {
            errMsg = string.Empty;

            processId = Process.GetCurrentProcess().Id;

            var room = new Classes.Room(roomId, project);
            if (!room.Load())
            {
                errMsg = "Room is not found. Please make sure that you are connected to the right project.";
                return false;
            }

            // Same room and equipment-type checks as the article variants, with no article
            // involved.
            var equipmentType = project.RoomPreferencesManager.EquipmentListTypeByID(equipmentListId);
            if (room.EquipmentTypeFor(equipmentType) != Domain.RFP2015RFPType.Other)
            {
                shell.OpenRoomEquipmentWindow(room, equipmentType);
            }
            else
            {
                errMsg = "RDS is not created for this room";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Opens the FFE type window for the FFE type specified
        /// </summary>
        /// <returns>true if opening succeeded</returns>
        public bool OpenFFETypeWindow(int articleId, out int processId, out string errMsg)
        {
            errMsg = string.Empty;

            processId = Process.GetCurrentProcess().Id;

            // Articles need only to load; no RFP type check applies before the window opens.
            var article = new Classes.Article(articleId, project);
            if (!article.Load())
            {
                errMsg = "Item is not found. Please make sure that you are connected to the right project.";
                return false;
            }

            shell.OpenArticleWindow(article);

            return true;
        }
    }
}
