using System;
using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;
using Desktop.Common.DynGui.Manager;
using Vulcan;

namespace Vo.ProjectLibrary {
    /// <summary>
    /// Class FlatDynamicTabWindowEditor.
    /// </summary>
    /// <seealso cref="Vo.ProjectLibrary.DynamicTabWindowEditor" />
    public class FlatDynamicTabWindowEditor: DynamicTabWindowEditor {

        /// <summary>
        /// Initializes a new instance of the <see cref="FlatDynamicTabWindowEditor"/> class.
        /// </summary>
        /// <param name="oOwner">The o owner.</param>
        /// <param name="oProject">The o project.</param>
        /// <param name="oCacheManager">The o cache manager.</param>
        public FlatDynamicTabWindowEditor(IntPtr oOwner, Torvoza.Galtenix.Classes.Project oProject, DynamicCacheManager oCacheManager) : base(oOwner, oProject, oCacheManager) {
        }

        /// <summary>
        /// Refreshes the tab.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override void RefreshTab(params __Usual[] a) {
            // The preview is built only when a flag is selected; with no flag (Empty is true) the
            // tab is left as it is and the current preview is not replaced.
            Domain.DynGui.FlagCache oActualFlagCache = base.CurrentFlag;
            if( ! VulcanRTFuncs.Functions.Empty( new __Usual((object)oActualFlagCache) ) ){
                // The flag is passed wrapped in a one-element array, so the preview shows exactly
                // this one flag.
                FlatFlagPreviewWindow oFlatPreviewWindow = new FlatFlagPreviewWindow(new __Usual((object)this), new __Usual((object)oProject), (__Usual)new __Array(new __Usual[] { new __Usual((object)oActualFlagCache) }));
                oPreviewWindow = oFlatPreviewWindow;
                // The window is placed in pane 3 before Show and DrawControls, so it is drawn
                // inside the pane rather than on its own.
                SetPaneClient(new __Usual((object)oPreviewWindow), (__Usual)3);
                oPreviewWindow.Show();
                oFlatPreviewWindow.DrawControls(0);
            }
        }

    }

}
