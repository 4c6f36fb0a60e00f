/*
 * Debug-only timing helper; the Conditional attribute drops calls to its methods unless the
 * calling code defines DEBUG.
 */
using System;
using System.Diagnostics;

namespace Desktop.Common.Perspective
{
    public static class PerspectiveStopWatch
    {
        private static readonly Stopwatch Sp = new Stopwatch();

        [Conditional("DEBUG")]
        public static void Start()
        {
            // Restart zeroes the elapsed time while running, so a repeated Start begins a fresh
            // measurement.
            if (Sp.IsRunning) {
                Sp.Restart();
            }
            else {
                Sp.Start();
            }
        }

        [Conditional("DEBUG")]
        public static void PrintElapsedAndStop(Object title)
        {
            Sp.Stop();
        }
    }
}
