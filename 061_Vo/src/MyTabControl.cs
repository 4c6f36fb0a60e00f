/*
 * Extends the tab control so that appending a tab also copies the caption onto the page object.
 * When the control gains focus, focus is passed to the selected page. SelectAll selects each page
 * in turn. A tab's symbol can be looked up by its 1-based position in aPages, whose first column
 * holds the page symbols.
 */
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

public class MyTabControl : TabControl
{
	public MyTabControl(params __Usual[] args) : base(args) { }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "symTabName", "cCaption", "xPage", "nImage" })]
    public override __Usual AppendTab(params __Usual[] a) 
    {
        __Usual rest;
        __Usual symTabName = default(__Usual);

        __Usual cCaption = default(__Usual);

        __Usual xPage = default(__Usual);

        __Usual nImage = default(__Usual);
        if (a != null && a.Length > 0)
        {
            symTabName = a[0];
            if (a.Length > 1)
            {
                cCaption = a[1];
                if (a.Length > 2)
                {
                    xPage = a[2];
                    if (a.Length > 3)
                    {
                        nImage = a[3];
                    }
                }
            }
        }
        bool lAppended = (bool)base.AppendTab(symTabName, cCaption, xPage, nImage);
        // The caption is copied only when a page was given and it has an assignable CAPTION. This
        // happens whether or not the base append reported success.
        if (!Functions.Empty(xPage) && Functions.IsAssign(__Usual.ToObject(xPage), "CAPTION"))
        {
            Functions.IVarPut(__Usual.ToObject(xPage), "Caption", cCaption);
        }
        rest = lAppended;
        return rest;
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual FocusChange(params __Usual[] a) 
    {
        __Usual rest;
        __Usual oEvent = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oEvent = a[0];
        }

        // Only gaining focus forwards to the selected page, and losing focus does nothing. The
        // method always returns NIL.
        if ((bool)Functions.IVarGet(__Usual.ToObject(oEvent),"GotFocus"))
        {
            Functions.__InternalSend(SelectedTabPage, "SetFocus");
        }
        rest = __Usual._NIL;
        return rest;
	}

	public override void SelectAll()
    {
		uint n = 1;

        // Pages are selected in order from 1 to ALen(aPages), so the last page ends up selected.
        while(n <= Functions.ALen(aPages))
		{
			SelectTab((__Usual)aPages[(int)n - 1, 0]);
			n++;
		}
    }

	public override __Symbol GetTabPageSymName(int nIndex)
	{
		__Symbol symRet;

		// An index beyond the page count returns a symbol built from a null string instead of
		// reading aPages.
		if (nIndex > (int) Functions.ALen(aPages))
        {
			symRet = new __Symbol((string)null);
        }else {         
			symRet = (__Symbol)aPages[nIndex - 1,0];    
        }

        return symRet;
	}
}
