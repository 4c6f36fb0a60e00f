/*
 * Holds window drawing and layout options as public fields with preset defaults, which callers set
 * directly.
 */
using System.Runtime.InteropServices;

using VulcanRTFuncs;
using Vulcan;

namespace VulcanProjectLibrary
{
    /// <summary>
    /// Auto layout lets the runtime reorder the fields, so instances cannot be marshalled to
    /// unmanaged code.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class FlatFlagWindowProperties
    {  
        // specialProperties
        public bool lDrawOnlyData = true; // restlichen GUI Elemente nicht malen
        /// <summary>
        /// Only lDrawOnlyData and lDrawSubFlagHeaders start true; every other flag starts false.
        /// </summary>
        public bool lDrawHeading = false;
        public bool lDrawSubFlagHeaders = true;
        public bool lDrawSubAllHeaders = false;
        public bool lDrawRemoveButton = false;
        public bool lAutoSaveOnRemoveElement = false;
        public bool lExpandTextGUIElementeHeight = false;
        public bool lDrawAllInFirstColumn = false;
        public bool lDrawSubAddDynamicFieldButton = false;
        public bool lResizeMultilineControlsOnLineChange = false;
        public int nTopPadding = 0;
    }
}
