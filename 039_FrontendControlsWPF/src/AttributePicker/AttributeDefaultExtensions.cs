/*
 * Finds the single attribute default whose string id matches, returning null when none matches and
 * rethrowing with the searched id attached when more than one matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;

namespace Frontend.Controls.WPF.AttributePicker
{
    public static class AttributeDefaultExtensions
    {
        public static IAttributeDefault GetByStringId(this IEnumerable<IAttributeDefault> me, string stringId)
        {
            try
            {
                // SingleOrDefault throws InvalidOperationException when two or more defaults
                // match.
                return me.SingleOrDefault(def => stringId.TechnicalEquals(def.StringId));
            }
            catch (InvalidOperationException ioe)
            {
                // The searched id is stored in the exception's Data, and the bare throw keeps the
                // original stack trace.
                ioe.Data["IAttributeDefault duplicate"] = stringId;
                throw;
            }
        }
    }
}
