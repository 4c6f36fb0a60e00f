using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    /// <summary>
    /// Makes the Revit UI ignore warnings about duplicate numbers, so that you get what you pay for:
    /// "Use existing number" realized!
    /// <remarks>
    /// Another approach might be to return DialogResult.Yes when the user is asked about it, but I am far from certain that I
    /// know which dialog lead to this warning, and it might go away/ get replaced by others in revit 2014+, so this is more robust.
    /// </remarks>
    /// </summary>
    public class DuplicateNumerWarningSwallower : IFailuresPreprocessor
    {
        /// <summary>
        /// Only warnings of the DuplicateValue kind are deleted; every other failure is left for
        /// Revit to handle as usual, and Continue lets the commit go ahead.
        /// </summary>
        public FailureProcessingResult PreprocessFailures(FailuresAccessor a)
        {
            IList<FailureMessageAccessor> fmas = a.GetFailureMessages();

            foreach (var fma in fmas)
            {
                if (fma.GetFailureDefinitionId() == BuiltInFailures.GeneralFailures.DuplicateValue)
                {
                    a.DeleteWarning(fma);
                }
            }
            return FailureProcessingResult.Continue;
        }
    }
}
