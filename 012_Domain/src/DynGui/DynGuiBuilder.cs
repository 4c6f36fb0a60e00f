/*
 * Static helpers that add one labelled row to a group. Each call creates a group element carrying
 * the visible label and one field under it, of type button, drop-down, logic or text. The field's
 * Label holds the return name and its width defaults to 200. Every method has an overload that
 * takes an explicit width.
 */
namespace Domain.DynGui
{
    public static class DynGuiBuilder
    {
        private static readonly int DefaultWidth = 200;

        public static void AddButtonField(GroupCache group, string label, string symbolName, string returnName,
            bool editableTextField)
        {
            AddButtonField(group, label, symbolName, returnName, editableTextField, DefaultWidth);
        }

        public static void AddButtonField(GroupCache group, string label, string symbolName, string returnName,
            bool editableTextField, int fieldWidth)
        {
            var groupElement = group.CreateGroupElement();
            groupElement.Label = label;
            var field = groupElement.CreateField();
            field.Type = Infrastructure.FieldDataType.Button;
            field.Label = returnName;
            field.GuiText = symbolName;
            // GuiNumber records editability: 0 means the text field is editable and 1 means it is
            // not.
            field.GuiNumber = editableTextField ? 0 : 1;
            field.Width = fieldWidth;
        }

        public static void AddComboBoxField(GroupCache group, string label, string returnName,
            ComboBoxType comboBoxType, object[] options)
        {
            AddComboBoxField(group, label, returnName, comboBoxType, options, DefaultWidth);
        }

        public static void AddComboBoxField(GroupCache group, string label, string returnName,
            ComboBoxType comboBoxType, object[] options, int fieldWidth)
        {
            var groupElement = group.CreateGroupElement();
            groupElement.Label = label;
            var field = groupElement.CreateField();
            field.Type = Infrastructure.FieldDataType.DropDown;
            field.Label = returnName;
            // The combo box kind is stored as its integer enum value, and the options array is
            // passed to DataEnum unchanged.
            field.GuiNumber = (int) comboBoxType;
            field.DataEnum = options;
            field.Width = fieldWidth;
        }

        public static void AddLogicField(GroupCache group, string label, string returnName)
        {
            AddLogicField(group, label, returnName, DefaultWidth);
        }

        public static void AddLogicField(GroupCache group, string label, string returnName, int fieldWidth)
        {
            var groupElement = group.CreateGroupElement();
            groupElement.Label = label;
            var field = groupElement.CreateField();
            field.Type = Infrastructure.FieldDataType.Logic;
            field.Label = returnName;
            field.Width = fieldWidth;
        }

        public static void AddTextField(GroupCache group, string label, string returnName)
        {
            AddTextField(group, label, returnName, DefaultWidth);
        }

        public static void AddTextField(GroupCache group, string label, string returnName, int fieldWidth)
        {
            var groupElement = group.CreateGroupElement();
            groupElement.Label = label;
            var field = groupElement.CreateField();
            field.Type = Infrastructure.FieldDataType.Text;
            field.Label = returnName;
            field.Width = fieldWidth;
        }
    }
}
