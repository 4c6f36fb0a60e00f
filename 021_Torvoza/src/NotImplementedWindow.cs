using System;
using Vo.Library;
using Library;
using Torvoza.Galtenix.Classes;
using Languages;
using Vo.ProjectLibrary;
using Vulcan;
using VO = global::Vulcan.VO;

/// <summary>
/// Load always reports success without loading anything, so it can stand in for a detail pane.
/// </summary>
public class NotImplementedWindow : DBItemDetailWindow
{
	public NotImplementedWindow(params Vulcan.__Usual[] args) : base(args) { }

    #region Load

            /// <summary>
            /// Load
            /// </summary>
            /// <param name="oItem">The level item that this window is shown for</param>
            /// <param name="lForceReload">Should the data ALWAYS be reloaded from db?</param>
            /// <returns>false if not loaded, true if loaded</returns>
    public override bool Load(DBRecord oItem, bool lForceReload)
    {
        // The record and the force flag are ignored.
        Boolean ret = true;

        return ret;
    }

    #endregion
}
