/*
 * Contract for one item in the external application. Values are read and written through attribute
 * definitions, and missing and read-only attributes are listed. Pending changes are applied
 * through CommitChanges.
 */
using System.Collections.Generic;

namespace Torvoza.Galtenix.Classes {
    public interface IExternalItem {
        string Label { get; }
        bool IsKeyParamDefined { get; }
        bool IsEditable { get; }
        List<IExternalAttributeDefinition> MissingAttributes { get; }
        List<IExternalAttributeDefinition> ReadOnlyAttributes { get; }

        object GetElementValue( IExternalAttributeDefinition fromDefinition );
        /// <summary>
        /// Both skip flags default to true. CommitChanges takes matching flags for missing and
        /// read-only attributes.
        /// </summary>
        bool SetElementValue( object value, IExternalAttributeDefinition toDefinition, bool skipMissingParam = true, bool skipReadOnlyParam = true );
        bool CommitChanges( bool skipMissingAttributes = true, bool skipReadOnlyAttributes = true );
        bool ElementHasParam(IExternalAttributeDefinition externalAttributeDefinition);
    }
}
