/*
 * Event data that carries one browser event type, set at construction and exposed read-only.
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
		public BrowserEventArgs( BrowserEventType eventType )
		{
			this.eventType = eventType;
		}
	}
}
