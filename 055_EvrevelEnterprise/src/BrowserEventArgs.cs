/*
 * Event data holding one BrowserEventType, set in the constructor and exposed through a read-only
 * property.
 */
using System;

namespace Evrevel.Enterprise
{
    public class BrowserEventArgs : EventArgs
    {
        
        BrowserEventType eventType;

        public BrowserEventType EventType
        {
            get { return eventType; }
            
        }

        public BrowserEventArgs(BrowserEventType eventType)
        {
            this.eventType = eventType;
        }
    }
}
