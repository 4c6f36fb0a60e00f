/*
 * Describes one field of a dynamic form: its size as fixed values or as a percentage height, its
 * label and description, its value type, its enumeration data, its formatting, its read-only state
 * and how its value binds and updates. Only PercentageHeight and Label have setters here.
 */
using System.Collections.Generic;
using Infrastructure.Property.Model;

namespace Infrastructure.DynGUI
{
    public interface IFieldDefinition : IDynGuiElement
    {
        int Width { get; }

        int Height { get; }

        double PercentageHeight { get; set; }

        bool HeightIsPercentage { get; }

        string Description { get; }

        object[] DataEnum { get; }

        IList<object> DataEnumCollection { get; }

        int GuiNumber { get; }

        bool GuiLogic { get; }

        string GuiText { get; }

        string Label { get; set; }

        /// <summary>
        /// FieldDataType has many alias names, so Numeric, Integer and Double all equal Number and
        /// compare by value.
        /// </summary>
        FieldDataType Type { get; }

        int LabelShow { get; }

        string Id { get; }

        string EnabledDisabledById { get; }

        bool ReadOnly { get; }

        string StringFormat { get; }

        bool ValueIsLazyBound { get; }

        ValueUpdateBehavior ValueUpdateBehavior { get; }
    }
}
