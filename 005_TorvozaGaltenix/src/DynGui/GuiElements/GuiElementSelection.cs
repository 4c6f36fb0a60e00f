using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.DynGui.GuiElements
{
    /// <summary>
    /// Base class for gui fields using a selection
    /// </summary>
    public abstract class GuiElementSelection : GuiElement
    {
        protected GuiElementSelection(FieldCache field)
            : base(field)
        {
        }


        /// <summary>
        /// Stretches only when the field gives no width of its own.
        /// </summary>
        public override bool IsResizable
        {
            get { return Field.Width == 0; }
        }

        protected override double DefaultWith
        {
            // Used when no width is given; FieldsDrawer then resets the filling element to NaN.
            get { return 140; }
        }
    }
}
