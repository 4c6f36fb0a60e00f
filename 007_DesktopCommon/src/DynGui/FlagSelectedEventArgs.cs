/*
 * Carries the selected FlagViewModel, which FieldDataBinder.OnFlagSelected then loads.
 */
namespace Desktop.Common.DynGui
{
    using System;

    public class FlagSelectedEventArgs : EventArgs
    {
        public FlagSelectedEventArgs(FlagViewModel result)
        {
            this.Result = result;
        }

        public FlagViewModel Result { get; private set; }
    }
}
