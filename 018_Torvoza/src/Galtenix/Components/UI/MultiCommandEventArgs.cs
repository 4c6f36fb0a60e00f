/*
 * Event arguments that carry the results of several commands at once, for example when a batch of
 * tasks completes.
 */
using System;
using System.Collections.Generic;
using Infrastructure.Framework.Commands;

namespace Galtenix.Components.UI
{
    public class MultiCommandEventArgs : EventArgs
    {
        public IEnumerable<CommandResult> CommandResults { get; set; }
    }
}
