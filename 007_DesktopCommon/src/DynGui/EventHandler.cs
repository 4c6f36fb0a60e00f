namespace Desktop.Common.DynGui
{
    using System;

    /// <summary>
    /// Represents the method that will handle the DynGuiBuilder.FlagSelected event.
    /// </summary>
    /// <param name="sender">The source DynGuiBuilder of the event.</param>
    ///<param name="e">A FlagSelectedEventArgs object that contains the event data.</param>
    public delegate void FlagSelectedEventHandler(Object sender, FlagSelectedEventArgs e);
}
