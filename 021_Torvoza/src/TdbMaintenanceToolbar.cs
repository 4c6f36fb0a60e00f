/*
 * Tool bar that registers command ids 1296, 1297, 1298 and 1304 against the given menu, in that
 * order.
 */
using Vulcan;
using Vo.ProjectLibrary;

public class TdbMaintenanceToolbar : _ToolBar
{
    public TdbMaintenanceToolbar(__Usual oProject, __Usual nGroup, _Menu oMenu) : base(new __Usual[] { oProject, nGroup })
    {
        this.AppendItemAndRegister(1296, oMenu);
        this.AppendItemAndRegister(1297, oMenu);
        this.AppendItemAndRegister(1298, oMenu);
        this.AppendItemAndRegister(1304, oMenu);
    }
}
