/*
 * The non-generic form for writing or removing the key data between a database item and an
 * external item. Both items must not be null, while the duplicate lists may be null.
 */
using System.Collections.Generic;
using Infrastructure.ORM;
using Integration.Concepts.Model;
using JetBrains.Annotations;

namespace Integration.Concepts
{
    public interface ICanWriteKeyData
    {
        bool WriteKeyData([NotNull]IDbItem galtenixItem, [NotNull]IExternalItem externalItem, [CanBeNull] IEnumerable<IDbItem> duplicateDbItems = null, [CanBeNull] IEnumerable<IExternalItem> duplicateExternalItems = null);
        void Unlink([NotNull]IDbItem galtenixItem, [NotNull]IExternalItem externalItem, bool updateGaltenix);
    }
}
