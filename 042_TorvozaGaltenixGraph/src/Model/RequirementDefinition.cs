/*
 * A requirement kind stored in requirement_definition holds its type and name, a weight, and the
 * stroke colour, thickness and dash style used to draw requirements both normally and when
 * inverted. Rows are either built in, whose type and name are localization keys, or user defined,
 * whose text is stored as entered. Load resolves the keys to localized text, so Save writes type
 * and name back only for user-defined rows. Colours and dash styles are stored as strings and
 * converted in both directions with ColorConverter and the dash-style converters. Setters raise
 * PropertyChanged, which Requirement instances listen to, but they do not set lHasChanged.
 */
using System;
using System.Text;
using Torvoza.Galtenix.Classes;
using System.Windows.Media;
using Vo.Library;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Graph.ViewModel;

namespace Torvoza.Galtenix.Graph.Model
{
    using Language = Languages.Language;
    public class RequirementDefinition : DBRecord
    {


        /// <summary>
        /// Decides whether type and name are localization keys or literal text, and whether Save
        /// may delete the row; it raises no change notification.
        /// </summary>
        public bool UserDefined { get; set; }

        private string _type;
        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
                if (_type == value)
                    return;
                _type = value;
                OnPropertyChanged("Type");
            }
        }

        /// <summary>
        /// Stored in the weight column and written by every insert and update, built-in rows
        /// included.
        /// </summary>
        private int _weight;
        public int Weight {
            get
            {
                return _weight;
            }
            set
            {
                if (_weight == value)
                    return;
                _weight = value;
                OnPropertyChanged("Weight");
            }
        }

        private Color _strokeColor;
        public Color StrokeColor
        {
            get
            {
                return _strokeColor;
            }
            set
            {
                if (_strokeColor == value)
                    return;
                _strokeColor = value;
                OnPropertyChanged("StrokeColor");
            }
        }

        private DashStyle _strokeDashStyle;
        public DashStyle StrokeDashStyle
        {
            get
            {
                return _strokeDashStyle;
            }
            set
            {
                if (_strokeDashStyle == value)
                    return;
                _strokeDashStyle = value;
                OnPropertyChanged("StrokeDashStyle");
            }
        }

        private double _strokeThickness;
        public double StrokeThickness
        {
            get
            {
                return _strokeThickness;
            }
            set
            {
                if (_strokeThickness == value)
                    return;
                _strokeThickness = value;
                OnPropertyChanged("StrokeThickness");
            }
        }

        /// <summary>
        /// Defaults to true, so a definition built through the id constructor can be inverted until
        /// Load reads can_invert.
        /// </summary>
        private bool _canInvert = true;
        public bool CanInvert {
            get
            {
                return _canInvert;
            }
            set
            {
                if (_canInvert == value)
                    return;
                _canInvert = value;
                OnPropertyChanged("CanInvert");
            }
        }

        private Color _inverseStrokeColor;
        public Color InverseStrokeColor
        {
            get
            {
                return _inverseStrokeColor;
            }
            set
            {
                if (_inverseStrokeColor == value)
                    return;
                _inverseStrokeColor = value;
                OnPropertyChanged("InverseStrokeColor");
            }
        }

        private DashStyle _inverseStrokeDashStyle;
        public DashStyle InverseStrokeDashStyle
        {
            get
            {
                return _inverseStrokeDashStyle;
            }
            set
            {
                if (_inverseStrokeDashStyle == value)
                    return;
                _inverseStrokeDashStyle = value;
                OnPropertyChanged("InverseStrokeDashStyle");
            }
        }

        private double _inverseStrokeThickness;
        public double InverseStrokeThickness
        {
            get
            {
                return _inverseStrokeThickness;
            }
            set
            {
                if (_inverseStrokeThickness == value)
                    return;
                _inverseStrokeThickness = value;
                OnPropertyChanged("InverseStrokeThickness");
            }
        }

        /// <summary>
        /// Used for rows already stored; it sets no styling, so Load is expected to fill every
        /// field.
        /// </summary>
        public RequirementDefinition(int id, Project project) : base(id, project) { }

        /// <summary>
        /// New definitions are user defined and start with black, 1.0-thick solid strokes for both
        /// the normal and the inverse look; these go through the setters and raise PropertyChanged.
        /// </summary>
        public RequirementDefinition(Project project) : base(0, project)
        {
            UserDefined = true;
            StrokeColor = Colors.Black;
            StrokeThickness = 1.0;
            StrokeDashStyle = DashStyles.Solid;
            CanInvert = true;
            InverseStrokeColor = Colors.Black;
            InverseStrokeThickness = 1.0;
            InverseStrokeDashStyle = DashStyles.Solid;
        }

        /// <summary>
        /// Requires a non-empty type and name, the two text columns the insert declares
        /// non-nullable; Save does not call this itself.
        /// </summary>
        public bool CanBeSaved()
        {
            if (string.IsNullOrEmpty(Type))
                return false;

            if (string.IsNullOrEmpty(Name))
                return false;
            
            return true;
        }

        public override bool Load(SQLQuery query)
        {
            // Read first because it decides below how the type and name columns are interpreted.
            UserDefined = query.FieldGetBoolByName("user_defined");

            var dashConv = new StringToDashStyleConverter();
            if (!UserDefined)
            {
                // Example: a stored type X is looked up under the key LANG_REQUIREMENTTYPE_X and a
                // stored name Y under LANG_Y, so the fields hold localized text rather than the
                // stored keys.
                _type = Languages.Language.GetLang("LANG_REQUIREMENTTYPE_" + query.FieldGetStringByName("type"));
                cName = Languages.Language.GetLang("LANG_" + query.FieldGetStringByName("name"));
            }
            else
            {
                _type = query.FieldGetStringByName("type");
                cName = query.FieldGetStringByName("name");
            }

            // Fields are written directly, so loading raises no PropertyChanged events.
            _weight = query.FieldGetIntByName("weight");

            // An empty colour column falls back to black; otherwise ColorConverter parses the
            // string, which may be a colour name or a hex value such as #FF000000.
            if (string.IsNullOrEmpty(query.FieldGetStringByName("stroke_color")))
                _strokeColor = Colors.Black;
            else
                _strokeColor = (Color)ColorConverter.ConvertFromString(query.FieldGetStringByName("stroke_color"));

            // An empty dash style falls back to solid; otherwise the string is parsed with the
            // invariant culture.
            if (string.IsNullOrEmpty(query.FieldGetStringByName("stroke_dash_style")))
                _strokeDashStyle = DashStyles.Solid;
            else
                _strokeDashStyle = (DashStyle)dashConv.Convert(query.FieldGetStringByName("stroke_dash_style"), typeof(DashStyle), null, System.Globalization.CultureInfo.InvariantCulture);

            // Stored as a decimal and narrowed to double.
            _strokeThickness = (double)query.FieldGetDecimalByName("stroke_thickness");

            _canInvert = query.FieldGetBoolByName("can_invert");

            if (string.IsNullOrEmpty(query.FieldGetStringByName("inverse_stroke_color")))
                _inverseStrokeColor = Colors.Black;
            else
                _inverseStrokeColor = (Color)ColorConverter.ConvertFromString(query.FieldGetStringByName("inverse_stroke_color"));

            if (string.IsNullOrEmpty(query.FieldGetStringByName("inverse_stroke_dash_style")))
                _inverseStrokeDashStyle = DashStyles.Solid;
            else
                _inverseStrokeDashStyle = (DashStyle)dashConv.Convert(query.FieldGetStringByName("inverse_stroke_dash_style"), typeof(DashStyle), null, System.Globalization.CultureInfo.InvariantCulture);

            _inverseStrokeThickness = (double)query.FieldGetDecimalByName("inverse_stroke_thickness");

            // Leaves a loaded record unchanged, so an immediate Save of an existing row writes
            // nothing.
            lHasChanged = false;

            return true;
        }

        public override bool Save()
        {
            // An existing record that is neither deleted nor changed, and a new record already
            // deleted, need no database work.
            if (!lNew && this.lDeleted == false && this.lHasChanged == false)
                return true;

            if (lNew && this.lDeleted == true)
                return true;

            string lsQuery;
            object[] loParms;
            object[] lbNullable;
            // These converters produce the strings that Load parses back.
            var dashConv = new DashStyleToStringConverter();
            var colorConv = new ColorConverter();

            if (lNew)
            {

                // The new row's id comes back through RETURNING and replaces the provisional id 0.
                lsQuery = "INSERT INTO requirement_definition (type, name, weight, stroke_color, stroke_thickness, stroke_dash_style, can_invert, inverse_stroke_color, inverse_stroke_thickness, inverse_stroke_dash_style) VALUES (?,?,?,?,?,?,?,?,?,?) RETURNING id";
                loParms = new object[] { _type,
                                         cName,
                                         _weight,
                                         colorConv.ConvertToString(_strokeColor),
                                         _strokeThickness,
                                         dashConv.Convert(_strokeDashStyle, typeof(string), null, System.Globalization.CultureInfo.InvariantCulture),
                                         _canInvert,
                                         colorConv.ConvertToString(_inverseStrokeColor),
                                         _inverseStrokeThickness,
                                         dashConv.Convert(_inverseStrokeDashStyle, typeof(string), null, System.Globalization.CultureInfo.InvariantCulture)
                                       };
                // Flags pair with loParms by index; type, name and can_invert are declared
                // non-nullable.
                lbNullable = new object[] { false, false, true, true, true, true, false, true, true, true};

                SQLQuery loRS = SQLQuery.ExecuteQuery(oProject.Connection, lsQuery, loParms, lbNullable);
                if (loRS.Success)
                {
                    this.nID = loRS.FieldGetIntByName("id");
                    // Only lNew is cleared here; lHasChanged keeps whatever value it had.
                    this.lNew = false;
                }

                loRS.Close();
                return loRS.Success;

            }
            else if (lDeleted && UserDefined)
            {
                // Only user-defined rows are deleted; a built-in definition marked deleted falls
                // through to the update branch below. lDeleted is reset on either outcome, so the
                // next Save does not attempt the delete again, and lHasChanged is cleared only on
                // success.
                lsQuery = "DELETE FROM requirement_definition WHERE id=?";
                loParms = new object[] { this.nID };
                lbNullable = new object[] { false };

                bool lbSuccess = SQLQuery.ExecuteNoneQuery(lsQuery, loParms, lbNullable);
                if (lbSuccess)
                {
                    this.lDeleted = false;
                    this.lHasChanged = false;
                    return lbSuccess;
                }
                else
                {
                    this.lDeleted = false;
                    return lbSuccess;
                }
            }
            else
            {
                // After Load, built-in rows hold localized text in _type and cName, so their
                // update leaves type and name alone and writes only weight and styling.
                if (UserDefined)
                {
                    lsQuery = "UPDATE requirement_definition SET type=?, name=?, weight=?, stroke_color=?, stroke_thickness=?, stroke_dash_style=?, can_invert=?, inverse_stroke_color=?, inverse_stroke_thickness=?, inverse_stroke_dash_style=? WHERE id=?";
                    loParms = new object[] { _type,
                                             cName,
                                             _weight,
                                             colorConv.ConvertToString(_strokeColor),
                                             _strokeThickness,
                                             dashConv.Convert(_strokeDashStyle, typeof(string), null, System.Globalization.CultureInfo.InvariantCulture),
                                             _canInvert,
                                             colorConv.ConvertToString(_inverseStrokeColor),
                                             _inverseStrokeThickness,
                                             dashConv.Convert(_inverseStrokeDashStyle, typeof(string), null, System.Globalization.CultureInfo.InvariantCulture),
                                             nID
                                           };
                    // Eleven flags, one per parameter, ending with the non-nullable id.
                    lbNullable = new object[] { false, false, true, false, false, true, false, false, false, true, false};
                }
                else
                {
                    lsQuery = "UPDATE requirement_definition SET weight=?, stroke_color=?, stroke_thickness=?, stroke_dash_style=?, can_invert=?, inverse_stroke_color=?, inverse_stroke_thickness=?, inverse_stroke_dash_style=? WHERE id=?";
                    loParms = new object[] { _weight,
                                             colorConv.ConvertToString(_strokeColor),
                                             _strokeThickness,
                                             dashConv.Convert(_strokeDashStyle, typeof(string), null, System.Globalization.CultureInfo.InvariantCulture),
                                             _canInvert,
                                             colorConv.ConvertToString(_inverseStrokeColor),
                                             _inverseStrokeThickness,
                                             dashConv.Convert(_inverseStrokeDashStyle, typeof(string), null, System.Globalization.CultureInfo.InvariantCulture),
                                             nID
                                           };
                    // Nine flags matching the nine parameters of the built-in update.
                    lbNullable = new object[] { true, false, false, true, false, false, false, true, false};
                }

                bool lbSuccess = SQLQuery.ExecuteNoneQuery(lsQuery, loParms, lbNullable);
                if (lbSuccess)
                {
                    // A successful update clears the change flag, so the next Save returns early.
                    this.lDeleted = false;
                    this.lHasChanged = false;
                }
                return lbSuccess;
            }

        }
    }
}
