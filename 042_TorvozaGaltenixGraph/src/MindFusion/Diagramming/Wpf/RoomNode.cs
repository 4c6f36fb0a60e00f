/*
 * Shows one Room as a diagram node. The node's size follows the room's programmed area, its text
 * is "function number - full name", and its brush follows the room level's colour. The node
 * listens to the room for area changes and to the room's level for colour changes, and writes node
 * resizes back into ProgrammedSqmAsDouble. A context menu entry loads the room from its repository
 * and publishes a RequestRoomDialog through the global messenger. XML stores the room ID, and undo
 * snapshots keep the room reference.
 */
using Desktop.Common.Events;
using Desktop.Common.MainViews;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Container = Frontend.Infrastructure.DI.Container;
using static Frontend.Infrastructure.Notification.Messenger;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Languages;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.Model;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace MindFusion.Diagramming.Wpf
{
    /// <summary>
    /// This class implements a diagram node, that represents a room.
    /// </summary>
    public class RoomNode : NodeBase
    {

        /// <summary>
        /// Registers RoomNode as its own default style key, so WPF looks up a style for this type.
        /// </summary>
        static RoomNode()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(RoomNode), new FrameworkPropertyMetadata(typeof(RoomNode)));
        }

        /// <summary>
        /// Initializes the RoomNode.
        /// </summary>
        public RoomNode()
            : this((Torvoza.Galtenix.Graph.Model.Diagram)null)
        {
        }

        /// <summary>
        /// Initializes the RoomNode and places it in the specified Diagram. 
        /// </summary>
        /// <param name="diagram">Diagram the node is placed in</param>
        public RoomNode(Torvoza.Galtenix.Graph.Model.Diagram diagram)
            : base(diagram, false)
        {
            // The handlers are kept in fields so the Room setter and NotifyNodeDeleted attach and
            // detach the same delegates.
            RoomChangedEventHandler = new PropertyChangedEventHandler(this.RoomPropertyChanged);
            RoomLevelChangedEventHandler = new PropertyChangedEventHandler(this.RoomLevelPropertyChanged);
        }

        public RoomNode(Torvoza.Galtenix.Graph.Model.Diagram diagram, Room room)
            : this(diagram)
        {
            // Goes through the setter, so text, colour and both subscriptions are set up.
            Room = room;
        }

        /// <summary>
        /// Initializes the RoomNode as a copy of another one.
        /// </summary>
        /// <param name="prototype"></param>
        public RoomNode(RoomNode prototype)
            : base(prototype)
        {
            RoomChangedEventHandler = new PropertyChangedEventHandler(this.RoomPropertyChanged);
            RoomLevelChangedEventHandler = new PropertyChangedEventHandler(this.RoomLevelPropertyChanged);

            // A prototype without a room leaves this node without one and without subscriptions.
            if (prototype._room != null)
            {
                // copy the room and register for property changed events
                Room = prototype._room;
            }
            // Copied as stored, not read from the room.
            RoomID = prototype.RoomID;
        }

        /// <summary>
        /// The room and its RoomLevel must both be set, because both handlers are removed from
        /// them.
        /// </summary>
        public void NotifyNodeDeleted()
        {
            // unregister events
            this._room.PropertyChanged -= RoomChangedEventHandler;
            this._room.RoomLevel.PropertyChanged -= RoomLevelChangedEventHandler;
        }

        public Room Room
        {
            get { return this._room; }

            set
            {
                // Handlers on the old room and its level are removed before the new room is taken.
                // The new value and its RoomLevel must be non-null.
                if (_room != null)
                {
                    this._room.PropertyChanged -= RoomChangedEventHandler;
                    this._room.RoomLevel.PropertyChanged -= RoomLevelChangedEventHandler;
                }

                _room = value;
                this._room.PropertyChanged += RoomChangedEventHandler;
                NotifyNodeObjectSet();
                OnPropertyChanged("Room");

                // RoomFunctionNumber 12 and FullName Lab give the text "12 - Lab"; Text is
                // assigned only when it differs.
                String t = this._room.RoomFunctionNumber + " - " + this._room.FullName;
                if (t != this.Text)
                {
                    this.Text = t;
                }
                // The level handler is attached to whichever level the room references at this
                // moment.
                this._room.RoomLevel.PropertyChanged += RoomLevelChangedEventHandler;

                String color = this._room.RoomLevel.Color;
                this.SetBrushColor(color);
            }
        }

        /// <summary>
        /// Filled only from XML or from a prototype; SaveToXml writes Room.ID instead.
        /// </summary>
        public int RoomID
        {
            get;
            private set;
        }

        public override void CreateContextMenuItems(ObservableCollection<Object> menuItems)
        {
            base.CreateContextMenuItems(menuItems);

            // Appends one item after the base items. Its label is looked up by key, and its
            // command runs OpenRFPWindow.
            DelegateCommand menuCommand = new DelegateCommand(OpenRFPWindow);
            var menuItem = new ContextMenuItemViewModel(Languages.Language.GetLang("LANG_OPEN_RDS_WINDOW"), menuCommand);

            menuItems.Add(menuItem);
        }

        private Room _room = null;

        /// <summary>
        /// default size area 10m²
        /// </summary>
        private static readonly decimal DEFAULT_AREA = 10;

        private PropertyChangedEventHandler RoomChangedEventHandler;
        private PropertyChangedEventHandler RoomLevelChangedEventHandler;

        protected override decimal DefaultArea
        {
            get
            {
                return DEFAULT_AREA;
            }
        }

        protected override decimal ObjectArea
        {
            get
            {
                // Zero without a room. Converting the double to decimal throws OverflowException
                // for NaN, infinity or values outside the decimal range.
                return _room == null ? 0 : (decimal)_room.ProgrammedSqmAsDouble;
            }
        }

        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            RoomID = context.ReadInt("RoomID", xmlElement);
        }

        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            // Room must be set, because the ID is read from the live room.
            context.WriteInt(Room.ID, "RoomID", xmlElement);
        }

        private void OpenRFPWindow(Object param)
        {
            // The rebinder is disposed when the block ends, after the dialog request has been
            // published.
            using (new DialogNinjectRebinder(Container.NinjectInstance))
            {
                // Loads a Domain.Room from the repository by the node room's ID and sends that
                // object, not the graph model room, with the request.
                var roomRepository = Container.Instance.Get<IDbItemBuilderFactory>().Get<Domain.Room>();
                var room = roomRepository.GetItem(_room.ID);

                room.ThrowIfNull("room");

                GlobalMessenger.Publish(
                    new RequestRoomDialog<Domain.Room>(
                        room,
                        new Domain.Room[]{},
                        RoomDialogTabType.RDS,
                        0,
                        null));
            }
        }

        protected override void SetObjectArea(decimal newArea)
        {
            // Does nothing without a room; the new area is converted back to double.
            if (this._room != null)
            {
                this._room.ProgrammedSqmAsDouble = (double)newArea;
            }
        }

        private void RoomLevelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only colour changes are handled; the brush is rebuilt from the level's colour
            // string.
            if (e.PropertyName == "Color")
            {
                this.Brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(this._room.RoomLevel.Color));
            }
        }

        private void RoomPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ProgrammedSqmAsDouble changes resize the node. The check on _inResize keeps a
            // change written back by SetObjectArea during a resize from starting a nested resize.
            if (e.PropertyName == "ProgrammedSqmAsDouble" && !_inResize)
            {
                this.Resize(SizeArea.Width, SizeArea.Height);
            }
        }

        protected override DiagramItemProperties CreateProperties()
        {
            return new RoomNodeProperties();
        }

        protected override void SaveProperties(DiagramItemProperties props)
        {
            base.SaveProperties(props);
            RoomNodeProperties prop = (RoomNodeProperties)props;
            prop.room = this._room;
        }

        /// <summary>
        /// Undo and redo swap the room reference through the Room setter, which re-subscribes to its
        /// events and refreshes text and colour.
        /// </summary>
        protected override void RestoreProperties(DiagramItemProperties props)
        {
            base.RestoreProperties(props);

            // When the snapshot holds the same room or null, the field is assigned directly
            // without resubscribing.
            RoomNodeProperties prop = (RoomNodeProperties)props;
            if (prop.room != null && prop.room != this._room)
            {
                this.Room = prop.room;
            }
            else
            {
                this._room = prop.room;
            }
        }
    }

    /// <summary>
    /// Undo snapshot holding the room reference, filled by SaveProperties and read by
    /// RestoreProperties.
    /// </summary>
    public class RoomNodeProperties : DiagramNodeProperties
    {
        internal Room room;
    }
}
