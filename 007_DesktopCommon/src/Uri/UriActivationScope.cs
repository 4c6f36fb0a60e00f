/*
 * Carries the state of one URI activation while it is parsed: the remaining path segments, the
 * originating event, the actions queued so far, the chosen perspective and the item a handler
 * selected.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Perspective;
using Frontend.Infrastructure.Events;
using Infrastructure.ORM;

namespace Desktop.Common.Uri
{
    public class UriActivationScope
    {
        public UriActivationScope(Queue<string> uriParts, UriActivationEvent activationEvent)
        {
            UriParts = uriParts;
            ActivationEvent = activationEvent;
            ActionList = new LinkedList<Action>();
        }

        public UriActivationEvent ActivationEvent { get; }
        public Queue<string> UriParts { get; }
        public LinkedList<Action> ActionList { get; }
        public ModuleType Perspective { get; set; }
        public DbParametricItem SelectedItem { get; set; }
    }
}
