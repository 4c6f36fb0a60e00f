/*
 * Base class for selection elements; such an element is resizable only when its field definition
 * has Width 0, and its default width is 140.
 */
namespace Desktop.Common.DynGui.GuiElements
{
	using Infrastructure.DynGUI;

	public abstract class GuiElementSelection : GuiElement
	{
		protected GuiElementSelection(IFieldDefinition fieldDefinition) : base(fieldDefinition)
		{
		}

		public override bool IsResizable
		{
			get
			{
				return this.FieldDefinition.Width == 0;
			}
		}

		protected override double DefaultWidth
		{
			get
			{
				return 140;
			}
		}
	}
}
