namespace Torvoza.Wpf
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Threading;

    using System.Linq;

    public class WpfUtil
    {
        /// <summary>
        /// Raises window when is hided behind another windows from the same process
        /// </summary>
        /// <param name="wndHdl"></param>
        /// <param name="altTab"></param>
        [DllImport("user32.dll", EntryPoint = "SwitchToThisWindow")]
        public static extern void SwitchToThisWindow(IntPtr wndHdl, bool altTab);

        /// <summary>
        /// Held in a static field so one delegate instance is reused on every DoEvents call.
        /// </summary>
        private static readonly DispatcherOperationCallback ExitFrameCallback = new DispatcherOperationCallback(ExitFrame);

        /// <summary>
        /// Executes a complete update cycle for a WPF window with the lowest
        /// dispatcher priority possible
        /// </summary>
        /// <remarks>
        /// This method is typically used when a long-running operation has
        /// to be performed on the UI thread.
        /// It keeps the UI responsive (although nearly all user input is blocked)
        /// and repaints the UI whenever possible
        /// </remarks>
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            // At Background priority the exit callback runs only after higher-priority work such
            // as rendering and input has been processed.
            DispatcherOperation frameLoop = Dispatcher.CurrentDispatcher.BeginInvoke(
                DispatcherPriority.Background, ExitFrameCallback, frame);
            try
            {
                // Blocks in a nested message loop until ExitFrame sets Continue to false.
                Dispatcher.PushFrame(frame);
            }
            catch (SEHException)
            {
                // ignore exception that occurs when the operation is aborted
            }
            if (frameLoop.Status != DispatcherOperationStatus.Completed)
            {
                // Stop the frame from continuing after Dispatcher.PushFrame returns.
                // The operation is aborted here because it is not needed anymore
                // now that we've left the inner main loop.
                frameLoop.Abort();
            }
        }

        /// <summary>
        /// Generates a color based on its id in project
        /// </summary>
        /// <param name="seed">Id of the occurrence in the project</param>
        /// <returns></returns>
        public static string GenerateRandomStringColor(int seed)
        {
            // Seeding with the id makes the color stable: the same seed always gives the same
            // color.
            Random rand = new Random(seed);
            // The first value is alpha, so colors can be partly transparent. Next(0, 255) excludes
            // 255, so each channel ranges from 0 to 254.
            Color col = Color.FromArgb(
                        Convert.ToByte(rand.Next(0, 255)),
                        Convert.ToByte(rand.Next(0, 255)),
                        Convert.ToByte(rand.Next(0, 255)),
                        Convert.ToByte(rand.Next(0, 255)));

            return new ColorConverter().ConvertToString(col);
        }

        private static object ExitFrame(object state)
        {
            DispatcherFrame frame = state as DispatcherFrame;
            // A state that is not a DispatcherFrame is ignored.
            if (frame != null) frame.Continue = false;
            return null;
        }
    }
}
