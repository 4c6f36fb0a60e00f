/*
 * An empty Menu subclass, created with no constructor arguments.
 */
using Vulcan;
using Vulcan.VO;



[Vulcan.Internal.UserDefinedAttribute()]
public class ListViewGroupByMenu : Vulcan.VO.Menu
{
    public ListViewGroupByMenu() : base(new Vulcan.__Usual[] { })
    {



        return;
    }
}
