/*
 * Base class for multi-line fields. They are always resizable, default to 140 wide, and share a
 * sizing helper for subclasses.
 */
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.DynGui.GuiElements
{
    public abstract class GuiElementMultiLine : GuiElement
    {
        protected GuiElementMultiLine(FieldCache field) : base(field)
        {
        }


        public override bool IsResizable
        {
            get { return true; }
        }

        protected override double DefaultWith
        {
            get { return 140; }
        }

        #region Scope: Protected Methods
        /// <summary>
        /// Must run after Control is set, and it overrides the sizes the Control setter applied.
        /// GuiNum 1 lets both dimensions size freely. Otherwise Height is scaled by 25, e.g. Height
        /// 4 gives 100, and Width 0 becomes NaN.
        /// </summary>
        protected void SetCommonProperties(FieldCache field)
        {
            Control.SetResourceReference(System.Windows.FrameworkElement.StyleProperty, "MultilineField");
            if (field.GuiNum == 1)
            {
                Control.Width = double.NaN;
                Control.Height = double.NaN;
            }
            else
            {
                Control.Height = field.Height*25;
                Control.Width = field.Width > 0
                                    ? field.Width
                                    : double.NaN;
            }

            // Removes any MaxWidth cap so the field can stretch when FieldsDrawer makes it fill
            // the row.
            Control.MaxWidth = double.PositiveInfinity;
        }
        #endregion
    }
}
