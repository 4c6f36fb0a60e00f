/*
 * Lets pending dispatcher work run on the current thread and makes seeded random color strings.
 * DoEvents pushes a nested message loop and queues a Background-priority callback that ends it.
 * Everything queued at higher priority therefore runs before the loop exits.
 */
namespace Frontend.WPF.Utils
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Media;
    using System.Windows.Threading;

    public static class WpfUtil
    {
        /// <summary>
        /// Cached delegate, so every DoEvents call reuses one callback instance.
        /// </summary>
        private static readonly DispatcherOperationCallback ExitFrameCallback = ExitFrame;

        public static void DoEvents()
        {
            var nestedFrame = new DispatcherFrame();
            var exitOperation = Dispatcher.CurrentDispatcher
                .BeginInvoke(DispatcherPriority.Background, ExitFrameCallback, nestedFrame);

            try
            {
                // Blocks here, pumping messages, until ExitFrame sets Continue to false.
                Dispatcher.PushFrame(nestedFrame);
            }
            catch (SEHException)
            {
            }

            // If the loop ended before the exit callback ran, the callback is aborted so it never
            // fires later on a finished frame.
            if (exitOperation.Status != DispatcherOperationStatus.Completed)
            {
                exitOperation.Abort();
            }
        }

        public static string GenerateRandomStringColor(int seed)
        {
            // Seeding makes the same seed give the same color every time.
            var currentColor = new Random(seed);
            // Next(0, 255) excludes 255, so each channel, alpha included, ranges from 0 to 254.
            var newColor = Color.FromArgb(Convert.ToByte(currentColor.Next(0, 255)), 
                Convert.ToByte(currentColor.Next(0, 255)), Convert.ToByte(currentColor.Next(0, 255)), 
                Convert.ToByte(currentColor.Next(0, 255)));
            // Produces the color in #AARRGGBB text form.
            return new ColorConverter().ConvertToString(newColor);
        }

        private static object ExitFrame(object state)
        {
            if (state is DispatcherFrame frame)
                frame.Continue = false;

            return null;
        }
    }
}
