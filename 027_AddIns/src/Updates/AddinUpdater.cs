#if !revit2014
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
