#if !revit2014
using Infrastructure.Logging.Interfaces;
using Infrastructure.Logging;
using Infrastructure.Task;
using Infrastructure.Windows;
using Desktop.Common.Updates;


namespace AddIns.Updates
{
    public class AddinUpdater : AppUpdaterBase
    {
        public AddinUpdater(string[] commandLineArgs)
            : base(commandLineArgs)
        {
        }
    }
}

#endif
