using System;

namespace Evrevel.Enterprise
{
    /// <summary>
    /// Event arg for the StatisticEvent. This event provide statistical information about an ongoing process
    /// </summary>
    public class StatisticEventArgs : EventArgs
    {
        float _fps;

        /// <summary>
        /// The FPS property shows the actual rate of frames per seconds that the engine run in.
        /// This value may be used to determine the performance of both the program and the hardware that is being used.
        /// </summary>
        public float FPS
        {
            get { return _fps; }
            // Only SDK code can set the rate; subscribers receive it read-only through the event
            // args.
            internal set { _fps = value; }
        }
    }
}
