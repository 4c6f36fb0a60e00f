/*
 * Holds ten public Boolean switches and one integer padding value, each with a default and freely
 * writable by callers.
 */
using System;
using Vo.Library;
using Vo.ProjectLibrary;

namespace Vo.ProjectLibrary
{
    public class FlatFlagWindowProperties
    {
        public Boolean lDrawOnlyData                              = true;
        public Boolean lDrawHeading                               = false;
        public Boolean lDrawSubFlagHeaders                        = true;
        public Boolean lDrawSubAllHeaders                         = false;
        public Boolean lDrawRemoveButton                          = false;
        public Boolean lAutoSaveOnRemoveElement                   = false;
        public Boolean lExpandTextGUIElementeHeight               = false;
        public Boolean lDrawAllInFirstColumn                      = false;
        public Boolean lDrawSubAddDynamicFieldButton              = false;
        public Boolean lResizeMultilineControlsOnLineChange      = false;
        /// <summary>
        /// No range check applies, so any Int32, including negatives, can be assigned.
        /// </summary>
        public Int32 nTopPadding                                  = 0;

        /// <summary>
        /// Empty body: new instances get only the field initializers, so only lDrawOnlyData and
        /// lDrawSubFlagHeaders start true.
        /// </summary>
        public FlatFlagWindowProperties()
        {
        }
    }
}
