/*
 * Event data carrying a frames-per-second value that can be set only from inside the assembly.
 */
using System;

namespace Evrevel.Enterprise
{
	public class StatisticEventArgs : EventArgs
	{
		private float _fps;
		public float FPS {
            get
            {
				return _fps;
            }
			internal set
			{
				_fps = value;
			}
		}
	}
}
