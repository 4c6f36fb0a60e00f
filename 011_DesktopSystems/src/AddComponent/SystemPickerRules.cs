/*
 * Lists four options that name whether creating, selecting, both or neither are allowed.
 */
using Desktop.Systems.DialogServices;

namespace Desktop.Systems.AddComponent {
    #region Using directives

    #endregion

    public enum SystemPickerRules {
        OnlyCreate,
        OnlySelect,
        SelectAndCreate,
        Neither
    }
}
