/*
 * A stored requirement links two endpoints, each either a Room or a RoomLevel, under a
 * RequirementDefinition that supplies its name, type and styling. Constructors cover all four
 * endpoint combinations, with or without a database id, and assign the definition through its
 * setter so the requirement listens to it. Selected definition changes are re-raised as a
 * "Definition" change for bound views. Load fills the scalar columns from a query row, while the
 * endpoints and definition come from the constructor. Save then inserts, deletes or updates the
 * requirement_relation row depending on the base record's new, deleted and changed flags.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using System;
using System.ComponentModel;
using Languages;
namespace Torvoza.Galtenix.Graph.Model
{
    using Language = Languages.Language;
    public class Requirement : DBRecord
    {
        /// <summary>
        /// Created in every constructor before Definition is assigned, because the setter
        /// subscribes it to the new definition and unsubscribes it from the previous one.
        /// </summary>
        private PropertyChangedEventHandler _definitionPropertyChangedHandler;

        private RequirementDefinition _definition;
        public RequirementDefinition Definition
        {
            get
            {
                return _definition;
            }
            set
            {
                // Reassigning the same definition returns here, so the handler is never subscribed
                // to it twice.
                if (_definition == value)
                    return;

                if (_definition != null)
                    _definition.PropertyChanged -= _definitionPropertyChangedHandler;

                _definition = value;
                // Marks the record dirty so Save writes the new definition_id; this also runs
                // during construction, so every new requirement starts out changed.
                lHasChanged = true;

                _definition.PropertyChanged += _definitionPropertyChangedHandler;

                OnPropertyChanged("Definition");
            }
        }


        private string _description;
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (_description == value)
                    return;
                _description = value;
                lHasChanged = true;
                OnPropertyChanged("Description");
            }
        }



        private RoomLevel _fromLevel;
        public RoomLevel FromLevel
        {
            get
            {
                return _fromLevel;
            }
            set
            {
                if (_fromLevel == value)
                    return;
                _fromLevel = value;
                lHasChanged = true;
                OnPropertyChanged("FromLevel");
            }
        }

        /// <summary>
        /// A level endpoint takes precedence: its Label is used when set, otherwise the room's
        /// Label.
        /// </summary>
        public string FromItemName
        {
            get
            {
                if (_fromLevel != null)
                    return _fromLevel.Label;
                return _fromRoom.Label;
            }
        }

        private bool _inverse;
        public bool Inverse
        {
            get
            {
                return _inverse;
            }
            set
            {
                if (_inverse == value)
                    return;
                _inverse = value;
                lHasChanged = true;
                OnPropertyChanged("Inverse");
            }
        }

        public string Label
        {
            get
            {
                // Example: for a definition named "Adjacent" with Inverse set, the label is the
                // localized not-word, a space and "adjacent" in lower case.
                if (Inverse)
                    return Language.GetLang("LANG_NOT") + " " + _definition.Name.ToLower();

                return _definition.Name;
            }
        }

        public string LongLabel
        {
            get
            {
                // Example: type "Distance" and label "Adjacent" give "Distance: Adjacent".
                return string.Format("{0}: {1}", _definition.Type, Label);
            }
        }



        private RoomLevel _toLevel;
        public RoomLevel ToLevel
        {
            get
            {
                return _toLevel;
            }
            set
            {
                if (_toLevel == value)
                    return;
                _toLevel = value;
                lHasChanged = true;
                OnPropertyChanged("ToLevel");
            }
        }



        /// <summary>
        /// Same precedence as FromItemName: the level's Label if a level is set, otherwise the
        /// room's.
        /// </summary>
        public string ToItemName
        {
            get
            {
                if (_toLevel != null)
                    return _toLevel.Label;
                return _toRoom.Label;
            }
        }

        private string _unit;
        public string Unit
        {
            get
            {
                return _unit;
            }
            set
            {
                if (_unit == value)
                    return;
                _unit = value;
                lHasChanged = true;
                OnPropertyChanged("Unit");
            }
        }

        private int _value;
        public int Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value == value)
                    return;
                _value = value;
                lHasChanged = true;
                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Changing an endpoint through these setters marks the record dirty so the next Save
        /// rewrites the row; setting a room does not clear a level already set on the same side.
        /// </summary>
        private Room _fromRoom;
        public Room FromRoom
        {
            get
            {
                return _fromRoom;
            }
            set
            {
                if (_fromRoom == value)
                    return;
                _fromRoom = value;
                lHasChanged = true;
                OnPropertyChanged("FromRoom");
            }
        }

        private Room _toRoom;
        public Room ToRoom
        {
            get
            {
                return _toRoom;
            }
            set
            {
                if (_toRoom == value)
                    return;
                _toRoom = value;
                lHasChanged = true;
                OnPropertyChanged("ToRoom");
            }
        }
        

        /// <summary>
        /// Overloads taking an id are for records already stored. Endpoints go straight into their
        /// fields, so unlike Definition they raise no change notification.
        /// </summary>
        public Requirement(int id, Project project, RequirementDefinition definition, Room fromRoom, Room toRoom)
            : base(id, project)
        {
            // Must exist before the Definition setter runs, since that setter subscribes this
            // handler to the new definition.
            _definitionPropertyChangedHandler = new PropertyChangedEventHandler(DefinitionPropertyChanged);

            Definition = definition;
            _fromRoom = fromRoom;
            _toRoom = toRoom;
        }

        public Requirement(int id, Project project, RequirementDefinition definition, Room fromRoom, RoomLevel toLevel)
            : base(id, project)
        {
            _definitionPropertyChangedHandler = new PropertyChangedEventHandler(DefinitionPropertyChanged);

            Definition = definition;
            _fromRoom = fromRoom;
            _toLevel = toLevel;
        }

        public Requirement(int id, Project project, RequirementDefinition definition, RoomLevel fromLevel, Room toRoom)
            : base(id, project)
        {
            _definitionPropertyChangedHandler = new PropertyChangedEventHandler(DefinitionPropertyChanged);

            Definition = definition;
            _fromLevel = fromLevel;
            _toRoom = toRoom;
        }

        public Requirement(int id, Project project, RequirementDefinition definition, RoomLevel fromLevel, RoomLevel toLevel)
            : base(id, project)
        {
            _definitionPropertyChangedHandler = new PropertyChangedEventHandler(DefinitionPropertyChanged);

            Definition = definition;
            _fromLevel = fromLevel;
            _toLevel = toLevel;
        }

        /// <summary>
        /// These overloads pass id 0 to the base; after a successful insert Save replaces nID with
        /// the id the database returns.
        /// </summary>
        public Requirement(Project project, RequirementDefinition definition, Room fromRoom, Room toRoom)
            : base(0, project)
        {
            _definitionPropertyChangedHandler = new PropertyChangedEventHandler(DefinitionPropertyChanged);

            Definition = definition;
            _fromRoom = fromRoom;
            _toRoom = toRoom;
        }

        public Requirement(Project project, RequirementDefinition definition, Room fromRoom, RoomLevel toLevel)
            : base(0, project)
        {
            _definitionPropertyChangedHandler = new PropertyChangedEventHandler(DefinitionPropertyChanged);

            Definition = definition;
            _fromRoom = fromRoom;
            _toLevel = toLevel;
        }

        public Requirement(Project project, RequirementDefinition definition, RoomLevel fromLevel, Room toRoom)
            : base(0, project)
        {
            _definitionPropertyChangedHandler = new PropertyChangedEventHandler(DefinitionPropertyChanged);

            Definition = definition;
            _fromLevel = fromLevel;
            _toRoom = toRoom;
        }

        public Requirement(Project project, RequirementDefinition definition, RoomLevel fromLevel, RoomLevel toLevel)
            : base(0, project)
        {
            _definitionPropertyChangedHandler = new PropertyChangedEventHandler(DefinitionPropertyChanged);

            Definition = definition;
            _fromLevel = fromLevel;
            _toLevel = toLevel;
        }

        /// <summary>
        /// Only naming and styling properties are forwarded, each as a single "Definition" change
        /// so views bound to the requirement redraw; Weight changes are not forwarded.
        /// </summary>
        private void DefinitionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Pass through some properties of the requirement definition
            if (e.PropertyName == "Name" || 
                e.PropertyName == "Type" ||
                e.PropertyName == "StrokeColor" ||
                e.PropertyName == "StrokeThickness" ||
                e.PropertyName == "StrokeDashStyle" ||
                e.PropertyName == "CanInvert" ||
                e.PropertyName == "InverseStrokeColor" ||
                e.PropertyName == "InverseStrokeThickness" ||
                e.PropertyName == "InverseStrokeDashStyle")
                OnPropertyChanged("Definition");
        }

        /// <summary>
        /// Reads only the requirement's own columns into the backing fields, raising no
        /// notifications, because the definition and endpoints were given to the constructor.
        /// Always reports success.
        /// </summary>
        public override bool Load(Vo.Library.SQLQuery query)
        {
            _description = query.FieldGetStringByName("description");
            _inverse = query.FieldGetBoolByName("inverse");
            _unit = query.FieldGetStringByName("unit");
            _value = query.FieldGetIntByName("value");

            return true;
        }

        public override bool Save()
        {
            // An existing record that is neither deleted nor changed needs no write.
            if (!lNew && this.lDeleted == false && this.lHasChanged == false)
                return true;

            // A record created and deleted before ever being stored needs no database work.
            if (lNew && this.lDeleted == true)
                return true;

            string lsQuery;
            object[] loParms;
            object[] lbNullable;

            if (lNew)
            {
                // The RETURNING clause hands back the new id, which is read after the query runs.
                lsQuery = "INSERT INTO requirement_relation (from_level, to_level, from_room, to_room, definition_id, description, inverse, unit, value) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?) RETURNING id";
                loParms = new object[9];
                // Each side fills either its level or its room column; the slot for the unused
                // kind stays null, which the nullable flags below allow.
                if (_fromLevel != null)
                    loParms[0] = _fromLevel.ID;
                if (_toLevel != null)
                    loParms[1] = _toLevel.ID;
                if (_fromRoom != null)
                    loParms[2] = _fromRoom.ID;
                if (_toRoom != null)
                    loParms[3] = _toRoom.ID;
                loParms[4] = _definition.ID;
                loParms[5] = _description;
                loParms[6] = _inverse;
                loParms[7] = _unit;
                loParms[8] = _value;
                // Flags line up index by index with loParms; only definition_id and inverse are
                // declared non-nullable.
                lbNullable = new object[] { true, true, true, true, false, true, false, true, true };
            }
            else if (lDeleted)
            {
                lsQuery = "DELETE FROM requirement_relation WHERE id=?";
                loParms = new object[] { this.nID };
                lbNullable = new object[] { false };
            }
            else
            {
                lsQuery = "UPDATE requirement_relation SET from_level=?, to_level=?, from_room=?, to_room=?, definition_id=?, description=?, inverse=?, unit=?, value=? WHERE id=?";
                loParms = new object[10];
                if (_fromLevel != null)
                    loParms[0] = _fromLevel.ID;
                if (_toLevel != null)
                    loParms[1] = _toLevel.ID;
                if (_fromRoom != null)
                    loParms[2] = _fromRoom.ID;
                if (_toRoom != null)
                    loParms[3] = _toRoom.ID;
                loParms[4] = _definition.ID;
                loParms[5] = _description;
                loParms[6] = _inverse;
                loParms[7] = _unit;
                loParms[8] = _value;
                // The id goes last to match the WHERE placeholder.
                loParms[9] = this.nID;
                lbNullable = new object[] { true, true, true, true, false, true, false, true, true, false };
            }

            Vo.Library.SQLQuery loRS = Vo.Library.SQLQuery.ExecuteQuery(oProject.Connection, lsQuery, loParms, lbNullable);

            // The result is taken before Close so it can still be returned afterwards.
            bool lbReturn = loRS.Success;
            if (lbReturn)
            {
                if (lNew)
                    this.nID = loRS.FieldGetInt(1);
                lNew = false;
                // After an insert or update, clearing both flags makes the next Save return early
                // until a setter marks the record changed again.
                lHasChanged = false;
            }

            loRS.Close();
            return lbReturn;
        }
    }
}
