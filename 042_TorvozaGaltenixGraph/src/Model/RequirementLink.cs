/*
 * Draws a requirement as a link between room and room-level nodes. The line is styled from the
 * Requirement's Definition and shows the requirement's label as its text. The Inverse flag picks
 * between the definition's normal and inverse stroke colour, thickness and dash style, and changes
 * to Definition or Inverse reapply that choice. When the user finishes modifying the link, the
 * requirement's from and to endpoints are rewritten from the attached nodes. XML stores only the
 * requirement ID and saves the requirement first; undo snapshots keep both the ID and the
 * reference.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using MindFusion.Diagramming.Wpf;
using Torvoza.Galtenix.Classes;
using NodeBase = MindFusion.Diagramming.Wpf.DiagramNode;

namespace Torvoza.Galtenix.Graph.Model
{
    internal class RequirementLink : DiagramLink
    {
        /// <summary>
        /// SetDefaults creates the handler that the Requirement setter attaches, so it runs before
        /// any requirement is assigned.
        /// </summary>
        public RequirementLink(MindFusion.Diagramming.Wpf.Diagram d)
            : base(d)
        {
            SetDefaults();
        }

        public RequirementLink(MindFusion.Diagramming.Wpf.Diagram d, NodeBase fromNode, NodeBase toNode)
            : base(d, fromNode, toNode)
        {
            SetDefaults();
        }

        /// <summary>
        /// Copies share the same Requirement object and subscribe to its changes; this constructor
        /// creates the handler itself and does not call SetDefaults, so the copied style is kept.
        /// </summary>
        public RequirementLink(RequirementLink prototype, NodeBase fromNode, NodeBase toNode)
            : base(prototype, fromNode, toNode)
        {
            this._requirementChangedEventHandler = new PropertyChangedEventHandler(this.RequirementPropertyChanged);
            _requirementID = prototype._requirementID;
            _requirement = prototype._requirement;
            if (_requirement != null)
            {
                _requirement.PropertyChanged += _requirementChangedEventHandler;
            }
        }

        public Requirement Requirement
        {
            get
            {
                return this._requirement;
            }

            set
            {
                // The old requirement's handler is removed first. The value must be non-null,
                // since it is subscribed to and read at once.
                if (this._requirement != null)
                {
                    this._requirement.PropertyChanged -= _requirementChangedEventHandler;
                }

                this._requirement = value;

                this._requirement.PropertyChanged += _requirementChangedEventHandler;

                // The style is applied right away from whichever definition set Inverse selects.
                if (this._requirement.Inverse)
                {
                    this.UpdateAllInverseStyleProperties();
                }
                else
                {
                    this.UpdateAllStyleProperties();
                }
            }
        }

        /// <summary>
        /// Prefers the ID of the assigned requirement. Without one, it returns _requirementID from
        /// the XML "id" attribute or from a prototype, and 0 when neither supplied it.
        /// </summary>
        public Int32 RequirementID
        {
            get
            {
                if (this.Requirement != null)
                {
                    return Requirement.ID;
                }

                return _requirementID;
            }
        }

        protected override void CompleteModify(Point end, InteractionState state)
        {
            // The base finishes the interaction first, so Origin and Destination already name the
            // final nodes.
            base.CompleteModify(end, state);

            // Each end sets exactly one of level or room and clears the other. An origin that is
            // neither node type changes nothing. A destination that is neither type leaves ToLevel
            // and ToRoom as they were. Requirement must be set when the origin is a room or level
            // node.
            if (this.Origin is RoomLevelNode)
            {
                RoomLevel fromLevel = (this.Origin as RoomLevelNode).RoomLevel;
                this.Requirement.FromLevel = fromLevel;
                this.Requirement.FromRoom = null;

                if (this.Destination is RoomLevelNode)
                {
                    RoomLevel toLevel = (this.Destination as RoomLevelNode).RoomLevel;
                    this.Requirement.ToLevel = toLevel;
                    this.Requirement.ToRoom = null;
                }
                else if (this.Destination is RoomNode)
                {
                    Room toRoom = (this.Destination as RoomNode).Room;
                    this.Requirement.ToLevel = null;
                    this.Requirement.ToRoom = toRoom;
                }
            }
            else if (this.Origin is RoomNode)
            {
                Room fromRoom = (this.Origin as RoomNode).Room;
                this.Requirement.FromLevel = null;
                this.Requirement.FromRoom = fromRoom;

                if (this.Destination is RoomLevelNode)
                {
                    RoomLevel toLevel = (this.Destination as RoomLevelNode).RoomLevel;
                    this.Requirement.ToLevel = toLevel;
                    this.Requirement.ToRoom = null;
                }
                else if (this.Destination is RoomNode)
                {
                    Room toRoom = (this.Destination as RoomNode).Room;
                    this.Requirement.ToLevel = null;
                    this.Requirement.ToRoom = toRoom;
                }
            }
        }

        private int _requirementID = 0;
        private Requirement _requirement;

        private PropertyChangedEventHandler _requirementChangedEventHandler;

        protected override DiagramItemProperties CreateProperties()
        {
            return new RequirementLinkProperties();
        }

        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            // Only the ID is read; RequirementID returns it until a Requirement is assigned.
            this._requirementID = context.ReadInt("id", xmlElement);
        }

        protected override void RestoreProperties(DiagramItemProperties props)
        {
            base.RestoreProperties(props);

            RequirementLinkProperties prop = (RequirementLinkProperties)props;
            this._requirementID = prop._requirementID;
            // Assigned directly rather than through the setter, so no handler is attached or
            // detached and the stroke style is not reapplied here.
            this._requirement = prop._requirement;
        }

        protected override void SaveProperties(DiagramItemProperties props)
        {
            base.SaveProperties(props);

            RequirementLinkProperties prop = (RequirementLinkProperties)props;
            prop._requirementID = this._requirementID;
            // Stores the requirement by reference together with the ID read from XML or a
            // prototype.
            prop._requirement = this._requirement;
        }

        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);

            // Save runs before the ID is written, so the ID stored is the requirement's value
            // after saving. Requirement must be set.
            Requirement.Save();
            context.WriteInt(Requirement.ID, "id", xmlElement);
        }

        private void RequirementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Definition and Inverse changes are handled the same way; other property names are
            // ignored.
            if (e.PropertyName == "Definition")
            {
                if (_requirement.Inverse)
                {
                    // Set the value as defined by the RequirementDefinition
                    this.UpdateAllInverseStyleProperties();
                }
                else
                {
                    // Set the value as defined by the RequirementDefinition
                    this.UpdateAllStyleProperties();
                }
            }
            else if (e.PropertyName == "Inverse")
            {
                if (_requirement.Inverse)
                {
                    // Set the value as defined by the RequirementDefinition
                    this.UpdateAllInverseStyleProperties();
                }
                else
                {
                    // Set the value as defined by the RequirementDefinition
                    this.UpdateAllStyleProperties();
                }
            }
        }

        /// <summary>
        /// Sets a solid dash and rotated text as the starting style and creates the requirement
        /// handler for the Requirement setter.
        /// </summary>
        private void SetDefaults()
        {
            StrokeDashStyle = DashStyles.Solid;
            TextStyle = LinkTextStyle.Rotate;

            this._requirementChangedEventHandler = new PropertyChangedEventHandler(this.RequirementPropertyChanged);
        }

        private void UpdateAllInverseStyleProperties()
        {
            // A solid stroke already in the inverse colour is kept; a different colour or any
            // other brush type is replaced.
            if (this.Stroke is System.Windows.Media.SolidColorBrush)
            {
                System.Windows.Media.SolidColorBrush _scb = this.Stroke as System.Windows.Media.SolidColorBrush;

                if (_scb.Color != this._requirement.Definition.InverseStrokeColor)
                {
                    this.Stroke = new System.Windows.Media.SolidColorBrush(this._requirement.Definition.InverseStrokeColor);
                }
            }
            else
            {
                this.Stroke = new System.Windows.Media.SolidColorBrush(this._requirement.Definition.InverseStrokeColor);
            }

            // Each property is assigned only when it differs from the definition's value.
            if (this.StrokeThickness != this._requirement.Definition.InverseStrokeThickness)
            {
                this.StrokeThickness = this._requirement.Definition.InverseStrokeThickness;
            }

            if (this.StrokeDashStyle != this._requirement.Definition.InverseStrokeDashStyle)
            {
                this.StrokeDashStyle = this._requirement.Definition.InverseStrokeDashStyle;
            }

            // The link text always shows the requirement's label, in both normal and inverse
            // style.
            if (this.Text != this._requirement.Label)
            {
                this.Text = this._requirement.Label;
            }
        }

        private void UpdateAllStyleProperties()
        {
            // Same steps as the inverse update, but reading the definition's normal stroke colour,
            // thickness and dash style.
            if (this.Stroke is System.Windows.Media.SolidColorBrush)
            {
                System.Windows.Media.SolidColorBrush _scb = this.Stroke as System.Windows.Media.SolidColorBrush;

                if (_scb.Color != this._requirement.Definition.StrokeColor)
                {
                    this.Stroke = new System.Windows.Media.SolidColorBrush(this._requirement.Definition.StrokeColor);
                }
            }
            else
            {
                this.Stroke = new System.Windows.Media.SolidColorBrush(this._requirement.Definition.StrokeColor);
            }

            if (this.StrokeThickness != this._requirement.Definition.StrokeThickness)
            {
                this.StrokeThickness = this._requirement.Definition.StrokeThickness;
            }

            if (this.StrokeDashStyle != this._requirement.Definition.StrokeDashStyle)
            {
                this.StrokeDashStyle = this._requirement.Definition.StrokeDashStyle;
            }

            if (this.Text != this._requirement.Label)
            {
                this.Text = this._requirement.Label;
            }
        }
    }

    /// <summary>
    /// Undo snapshot of the requirement ID and reference, filled by SaveProperties and read by
    /// RestoreProperties.
    /// </summary>
    internal class RequirementLinkProperties : DiagramLinkProperties
    {
        internal int _requirementID = 0;
        internal Requirement _requirement;
    }
}
