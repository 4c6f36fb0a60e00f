/*
 * Passes a flag's finished FlagDrawerResult to handlers once its groups have been drawn.
 */
using System;

namespace Torvoza.Galtenix.DynGui
{
    public class FlagDrawnEventArgs : EventArgs
    {
        public FlagDrawnEventArgs(FlagDrawerResult result)
        {
            this.Result = result;
        }

        public FlagDrawerResult Result { get; private set; }
    }
}
