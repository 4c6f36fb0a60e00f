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
        MainApplication = CurrentApplication
    }

    internal enum UseOkCancelDialog
    {
        No,
        Yes
    }
}
