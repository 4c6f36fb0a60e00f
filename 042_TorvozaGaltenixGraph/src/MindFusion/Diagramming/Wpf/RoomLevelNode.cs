/*
 * Shows one RoomLevel as a resizable diagram node. Its size follows the level's programmed net
 * area, its brush and text follow the level's colour and label, and it can list its child levels
 * or rooms as text. The node listens for property changes on its RoomLevel and GrossNetAreaData
 * and for collection changes on the level and room lists. The changes it handles resize the node,
 * rebuild the brush or raise a notification for bindings. NotifyNodeDeleted detaches these
 * handlers, and undo snapshots, XML persistence and copying carry the level, the display flag and
 * the level ID.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace MindFusion.Diagramming.Wpf
{
    /// <summary>
    /// This class implements a diagram node, that represents a room level.
    /// </summary>
    public class RoomLevelNode : NodeBase
    {
        /// <summary>
        /// Registers RoomLevelNode as its own default style key, so WPF looks up a style for this
        /// type rather than for the base node type.
        /// </summary>
        static RoomLevelNode()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(RoomLevelNode), new FrameworkPropertyMetadata(typeof(RoomLevelNode)));
        }

        public RoomLevelNode()
            : this((Torvoza.Galtenix.Graph.Model.Diagram)null)
        {
        }

        public RoomLevelNode(Torvoza.Galtenix.Graph.Model.Diagram diagram)
            : base(diagram, true)
        {
            // The handlers are kept in fields so that the setters and NotifyNodeDeleted attach and
            // detach the same delegate instances.
            areaDataChangedEventHandler = new PropertyChangedEventHandler(HandleAreaDataChanged);
            roomLevelChangedEventHandler = new PropertyChangedEventHandler(HandleRoomLevelChanged);
        }

        public RoomLevelNode(Torvoza.Galtenix.Graph.Model.Diagram diagram, RoomLevel level)
            : this(diagram)
        {
            // Goes through the setter, so the node subscribes to the level, takes its colour and
            // copies its label into Text.
            RoomLevel = level;
        }

        /// <summary>
        /// The level and room collections are kept per node, so each node reads the lists it was
        /// given.
        /// </summary>
        public RoomLevelNode(Torvoza.Galtenix.Graph.Model.Diagram diagram, RoomLevel level, GrossNetAreaData areaData,
                             ObservableCollection<RoomLevel> allLevels,
                             ObservableCollection<Room> allRooms)
            : this(diagram)
        {
            // Both go through their setters. AreaData may push the node's current Area into
            // FunctionPlannerNetArea or resize the node, as traced in that setter.
            RoomLevel = level;
            AreaData = areaData;
            levels = allLevels;
            rooms = allRooms;

            // Both collections must be non-null here. The handlers raise ChildNodeNames only when
            // an added or removed item belongs to this level.
            LevelsCollectionChangedEventHandler = new NotifyCollectionChangedEventHandler(LevelsCollectionChanged);
            levels.CollectionChanged += LevelsCollectionChangedEventHandler;

            RoomsCollectionChangedEventHandler = new NotifyCollectionChangedEventHandler(RoomsCollectionChanged);
            rooms.CollectionChanged += RoomsCollectionChangedEventHandler;
        }

        /// <summary>
        /// Initializes the RoomLevelNode as a copy of another one.
        /// </summary>
        /// <param name="prototype"></param>
        public RoomLevelNode(RoomLevelNode prototype) : base(prototype)
        {
            areaDataChangedEventHandler = new PropertyChangedEventHandler(HandleAreaDataChanged);
            roomLevelChangedEventHandler = new PropertyChangedEventHandler(HandleRoomLevelChanged);

            // _diagram is carried over from the prototype in addition to what the base copy
            // constructor takes.
            this._diagram = prototype._diagram;

            // A prototype without a level leaves this node without one, and no level handler is
            // attached.
            if (prototype.roomLevel != null)
            {
                // copy level data and register for property changed events
                RoomLevel = prototype.roomLevel;
            }
            // The ID is copied as stored, not read from the level.
            RoomLevelID = prototype.RoomLevelID;
        }
        public GrossNetAreaData AreaData
        {
            get { return this.areaData; }
            // A null value is ignored and the current area data stays. The old object's handler is
            // removed before the new one is attached, so the node listens to only one area object
            // at a time.
            set
            {
                if (value == null) { return; }
                if (areaData != null)
                {
                    areaData.PropertyChanged -= areaDataChangedEventHandler;
                }
                areaData = value;
                OnPropertyChanged("AreaData");
                this.areaData.PropertyChanged += areaDataChangedEventHandler;
                // With ProgrammedNetArea 0 and no children, the node's current Area becomes the
                // planner area, so Area 10 gives FunctionPlannerNetArea 10. With ProgrammedNetArea
                // above 0, the node is resized to SizeArea. With 0 and children, or with a
                // negative value, nothing further happens.
                if (this.areaData.ProgrammedNetArea == 0 && !areaData.HasChildren)
                {
                    this.areaData.FunctionPlannerNetArea = this.Area;
                }
                else
                {
                    if (this.areaData.ProgrammedNetArea > 0) {
                        var size = this.SizeArea;
                        Resize(size.Width, size.Height);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one line per child, each ending in "\n". Child levels take precedence: if any
        /// level has ParentID equal to this level's ID, only their labels are listed. Otherwise,
        /// rooms whose Level equals the ID are listed as "RoomFunctionNumber - FullName". Two child
        /// levels labelled A and B give "A\nB\n".
        /// </summary>
        public string ChildNodeNames
        {
            get
            {
                // Empty while display is off or before the level and room lists have been
                // supplied. Past this check, roomLevel must be non-null.
                if (levels == null || rooms == null || !_isShowChildNodeNames)
                {
                    return string.Empty;
                }

                var childLevels = levels.Where(l => l.ParentID == roomLevel.ID).ToList();
                if (childLevels.Count > 0)
                {
                    var sb = new StringBuilder();
                    foreach (var childLevel in childLevels)
                    {
                        sb.Append(childLevel.Label);
                        sb.Append("\n");
                    }
                    return sb.ToString();
                }
                else
                {
                    // Reached only when no child level exists, so a level with both child levels
                    // and rooms lists only the levels.
                    var childRooms = rooms.Where(r => r.Level == roomLevel.ID).ToList();
                    if (childRooms.Count > 0)
                    {
                        var sb = new StringBuilder();
                        foreach (var childRoom in childRooms)
                        {
                            sb.Append(childRoom.RoomFunctionNumber);
                            sb.Append(" - ");
                            sb.Append(childRoom.FullName);
                            sb.Append("\n");
                        }
                        return sb.ToString();
                    }
                }

                return string.Empty;
            }
        }

        public bool HasChildren()
        {
            // Reads the flag from the level, so a node without a level throws
            // NullReferenceException here.
            return roomLevel.HasChildren;
        }

        public bool IsShowChildNodeNames
        {
            get
            {
                return _isShowChildNodeNames;
            }
            set
            {
                // Setting the same value raises nothing. The notification names ChildNodeNames
                // rather than this property, so bindings to the child text re-read it and get
                // either the list or an empty string.
                if (_isShowChildNodeNames == value) { return; }
                _isShowChildNodeNames = value;
                this.OnPropertyChanged("ChildNodeNames");
            }
        }

        public void NotifyNodeDeleted()
        {
            // Detaching runs only once levels has been set. rooms is assigned together with levels
            // by both the constructor and SetRoomLevelsAndRooms, so it is unsubscribed in the same
            // branch.
            if (levels != null)
            {
                // unregister events
                if (this.areaData != null)
                {
                    this.areaData.PropertyChanged -= areaDataChangedEventHandler;
                }
                roomLevel.PropertyChanged -= roomLevelChangedEventHandler;
                levels.CollectionChanged -= LevelsCollectionChangedEventHandler;
                rooms.CollectionChanged -= RoomsCollectionChangedEventHandler;
            }
        }

        public RoomLevel RoomLevel
        {
            get
            {
                return this.roomLevel;
            }

            set
            {
                // The old level's handler is removed first. The value must be non-null, because
                // its members are used right after assignment.
                if (this.roomLevel != null)
                {
                    this.roomLevel.PropertyChanged -= roomLevelChangedEventHandler;
                }

                this.roomLevel = value;
                this.roomLevel.PropertyChanged += roomLevelChangedEventHandler;
                NotifyNodeObjectSet();
                
                // The level's colour string is applied once here. Later colour changes arrive
                // through HandleRoomLevelChanged.
                String color = this.roomLevel.Color;
                this.SetBrushColor(color);
                OnPropertyChanged("RoomLevel");
                // Text is assigned only when it differs from the label.
                if (this.Text != this.roomLevel.Label)
                {
                    this.Text = this.roomLevel.Label;
                }
            }
        }

        /// <summary>
        /// Filled only from XML or from a prototype. The RoomLevel setter does not change it, and
        /// SaveToXml writes RoomLevel.ID instead.
        /// </summary>
        public int RoomLevelID
        {
            get;
            private set;
        }

        private RoomLevel roomLevel = null;
        private GrossNetAreaData areaData = null;
        private bool _isShowChildNodeNames = false;
        /// <summary>
        /// default size area 10m²
        /// </summary>
        private static readonly decimal DEFAULT_AREA = 10;
        /// <summary>
        /// Held per node; setting them through one node does not change the lists seen by other
        /// nodes.
        /// </summary>
        private ObservableCollection<RoomLevel> levels;
        private ObservableCollection<Room> rooms;
        /// <summary>
        /// Created in the constructors and reused for every subscribe and unsubscribe.
        /// </summary>
        private PropertyChangedEventHandler areaDataChangedEventHandler;
        private PropertyChangedEventHandler roomLevelChangedEventHandler;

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
                // Zero until area data has been assigned.
                return areaData == null ? 0 : areaData.ProgrammedNetArea;
            }
        }

        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            // The field is set directly, so loading raises no ChildNodeNames notification.
            RoomLevelID = context.ReadInt("LevelID", xmlElement);
            _isShowChildNodeNames = context.ReadBool("IsShowChildNodeNames", xmlElement);
        }
        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            // RoomLevel must be set; the ID written comes from the live level, not from
            // RoomLevelID.
            context.WriteInt(RoomLevel.ID, "LevelID", xmlElement);
            context.WriteBool(_isShowChildNodeNames, "IsShowChildNodeNames", xmlElement);
        }

        protected override void SetObjectArea(decimal newArea)
        {
            // The node's size is written back only while SumProgrammedNetArea is 0. With a sum of
            // 25, a new area of 12 is ignored; with a sum of 0, FunctionPlannerNetArea becomes 12.
            if (areaData != null && areaData.SumProgrammedNetArea == 0)
            {
                areaData.FunctionPlannerNetArea = newArea;
            }
        }

        private void HandleAreaDataChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ProgrammedNetArea changes resize the node. The check on _inResize keeps a
            // change raised during a resize from starting a nested resize.
            if (e.PropertyName == "ProgrammedNetArea" && !_inResize)
            {
                var size = this.SizeArea;
                Resize(size.Width, size.Height);
            }
        }

        private void HandleRoomLevelChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Color")
            {
                // ColorConverter accepts colour names or hex strings; a string it cannot parse
                // throws.
                this.Brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(this.roomLevel.Color));
            }
            else if (e.PropertyName == "Label")
            {
                // Label and Name both re-raise RoomLevel so bindings that read through the level
                // refresh. Text is not updated here.
                OnPropertyChanged("RoomLevel");
            }
            else if (e.PropertyName == "Name")
            {
                OnPropertyChanged("RoomLevel");
            }
        }

        private NotifyCollectionChangedEventHandler LevelsCollectionChangedEventHandler;
        private NotifyCollectionChangedEventHandler RoomsCollectionChangedEventHandler;

        /// <summary>
        /// Replaces the node's lists and subscribes to both; neither argument may be null.
        /// </summary>
        public void SetRoomLevelsAndRooms(ObservableCollection<RoomLevel> allLevels, ObservableCollection<Room> allRooms)
        {
            levels = allLevels;
            rooms = allRooms;
            
            LevelsCollectionChangedEventHandler = new NotifyCollectionChangedEventHandler(LevelsCollectionChanged);
            levels.CollectionChanged += LevelsCollectionChangedEventHandler;

            RoomsCollectionChangedEventHandler = new NotifyCollectionChangedEventHandler(RoomsCollectionChanged);
            rooms.CollectionChanged += RoomsCollectionChangedEventHandler;
        }

        void LevelsCollectionChanged(object sender,
                                                           NotifyCollectionChangedEventArgs args)
        {
            // Only Add and Remove are examined, so Replace, Move and Reset raise nothing. The
            // first item whose ParentID matches this level raises one notification and ends the
            // handler, so a batch holding several children raises once.
            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var level in args.NewItems)
                {
                    if (level is RoomLevel && ((RoomLevel)level).ParentID == roomLevel.ID)
                    {
                        OnPropertyChanged("ChildNodeNames");
                        return;
                    }
                }
            }
            else if (args.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var level in args.OldItems)
                {
                    if (level is RoomLevel && ((RoomLevel)level).ParentID == roomLevel.ID)
                    {
                        OnPropertyChanged("ChildNodeNames");
                        return;
                    }
                }
            }
        }

        void RoomsCollectionChanged(object sender,
                                                           NotifyCollectionChangedEventArgs args)
        {
            // Mirrors LevelsCollectionChanged, matching rooms on Level equal to this level's ID.
            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var level in args.NewItems)
                {
                    var room = level as Room;
                    if (room != null && room.Level == roomLevel.ID)
                    {
                        OnPropertyChanged("ChildNodeNames");
                        return;
                    }
                }
            }
            else if (args.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var level in args.OldItems)
                {
                    if (level is Room && ((Room)level).Level == roomLevel.ID)
                    {
                        OnPropertyChanged("ChildNodeNames");
                        return;
                    }
                }
            }
        }

        protected override DiagramItemProperties CreateProperties()
        {
            return new RoomLevelNodeProperties();
        }

        protected override void RestoreProperties(DiagramItemProperties props)
        {
            base.RestoreProperties(props);

            // When the snapshot holds the same level or null, the field is assigned directly and
            // the setter's subscribe, colour and text steps are skipped.
            RoomLevelNodeProperties prop = (RoomLevelNodeProperties)props;
            // A swapped level goes through the RoomLevel setter, which re-subscribes to its events;
            // the collections are also reset to the snapshot.
            if (prop.roomLevel != null && prop.roomLevel != this.roomLevel)
            {
                this.RoomLevel = prop.roomLevel;
            }
            else
            {
                this.roomLevel = prop.roomLevel;
            }
            // The flag and the lists are restored directly, without raising ChildNodeNames.
            this._isShowChildNodeNames = prop._isShowChildNodeNames;
            levels = prop._levels;
            rooms = prop._rooms;
        }

        protected override void SaveProperties(DiagramItemProperties props)
        {
            base.SaveProperties(props);

            // The level and both collections are stored by reference, so the snapshot sees later
            // edits made to those objects.
            RoomLevelNodeProperties prop = (RoomLevelNodeProperties)props;
            prop.roomLevel = this.roomLevel;
            prop._isShowChildNodeNames = this._isShowChildNodeNames;
            prop._levels = levels;
            prop._rooms = rooms;
        }
    }

    /// <summary>
    /// Undo snapshot filled by RoomLevelNode.SaveProperties and read back by its RestoreProperties.
    /// </summary>
    public class RoomLevelNodeProperties : DiagramNodeProperties
    {
        internal RoomLevel roomLevel;
        internal bool _isShowChildNodeNames = false;
        internal ObservableCollection<RoomLevel> _levels;
        internal ObservableCollection<Room> _rooms;
    }

}
