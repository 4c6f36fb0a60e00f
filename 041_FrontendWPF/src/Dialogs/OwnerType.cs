namespace Frontend.WPF.Dialogs
{
    /// <summary>
    /// How a DialogWindow finds its owner.
    /// </summary>
    public enum OwnerType
    {
        /// <summary>The given owner, else the client's main window, else the host process window.</summary>
        Auto,
        /// <summary>The client's main window.</summary>
        CurrentApplication,
        /// <summary>The host process window, through interop.</summary>
        Interop,
        /// <summary>No owner.</summary>
        None,
        MainWindow = CurrentApplication,
        MainApplication = CurrentApplication,
        // The parameterless dialog's default (007 ChangeListView()), as DialogWindow() takes Auto.
        Standard = Auto,
        // A dialog the plug-ins open inside the host program (Revit): owned by the host's window
        // (020/026 ArticleSyncWindow, StartStopLogginToChangeList's change-list dialog).
        Revit = Interop,
        FromApplication = Interop,
        FromGeneric = Interop,
        ApplicationItem = Interop
    }

    internal enum UseOkCancelDialog
    {
        No,
        Yes
    }
}
