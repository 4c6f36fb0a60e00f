/*
 * Describes a selected value that comes from outside the item's own relation, so it carries its
 * own FROM part text and join parameters, both assigned after construction. Both constructors mark
 * it as not loaded by default but included in the default configuration.
 */
using System;
using System.Collections.Generic;
using Languages;

namespace Infrastructure.ORM.Attribute
{
  public class DbExternalSelectAttributeDefinition : DbSelectAttributeDefinition, IDbExternalFromAttributeDefinition
  {
    public DbExternalSelectAttributeDefinition(FormattableString labelFormat, string selectPart, string selectAsName, AttributeType attributeType)
      : this(labelFormat, Language.Empty, selectPart, selectAsName, attributeType)
    {
      this.IsDefaultIncludedInLoad = false;
      this.IncludeInDefaultConfiguration = true;
    }

    public DbExternalSelectAttributeDefinition(FormattableString labelFormat, FormattableString labelDescriptionFormat, string selectPart, string selectAsName, AttributeType attributeType)
      : base(labelFormat, labelDescriptionFormat, selectPart, selectAsName, attributeType)
    {
      this.IsDefaultIncludedInLoad = false;
      this.IncludeInDefaultConfiguration = true;
    }

    public string FromPart { get; set; }

    /// <summary>
    /// Set only by the constructors, and always to true.
    /// </summary>
    public bool IncludeInDefaultConfiguration { get; private set; }

    public Dictionary<string, object> JoinParameters { get; internal set; }
  }
}
