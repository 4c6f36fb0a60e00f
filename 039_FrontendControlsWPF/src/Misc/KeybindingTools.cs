/*
 * Formats a key and its modifiers as text such as "Ctrl-5". It strips the D prefix from digit keys
 * and puts a shortened modifier name and a hyphen in front.
 */
using System.Windows.Input;

namespace Frontend.Controls.WPF.Misc
{
    public static class KeybindingTools
    {
        public static string ToString(Key k, ModifierKeys modifierKeys)
        {
            var key = k.ToString();

            // Digit keys are named D0 to D9, so D5 becomes 5.
            if (key.Length == 2 && key[0] == 'D' && char.IsDigit(key[1]))
            {
                key = key.Substring(1);
            }

            if (modifierKeys != ModifierKeys.None)
            {
                key = TranslateModifier(modifierKeys) + "-" + key;
            }

            return key;
        }

        private static string TranslateModifier(ModifierKeys s)
        {
            switch(s)
            {
                case ModifierKeys.Control:
                    return "Ctrl";

                case ModifierKeys.Alt | ModifierKeys.Control:
                    return "Ctrl-Alt";

                // Other combinations keep the enum's own text; for example, Shift stays "Shift".
                default:
                    return s.ToString();
            }
        }
    }
}
