/*
 * Presents a TemplateOccurrence as an IAmPlannedOccurrence with the host fixed to Template. Unlike
 * OccurrenceSyncItem, it takes the user permission from its caller, reports zero existing
 * quantities, and lists only owner, priority and comment as instance attributes. Every property
 * reads the wrapped template occurrence when accessed.
 */
using AddIns;
using Domain;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Addins
{
    using Language = Languages.Language;
  public class TemplateOccurrenceContainer : IAmPlannedOccurrence
  {
    private readonly IUserPermission currentUser;
    private readonly TemplateOccurrence source;

    /// <summary>
    /// currentUser is used only by IsEditable, which passes it to the template occurrence's
    /// read-only check.
    /// </summary>
    public TemplateOccurrenceContainer(TemplateOccurrence source, IUserPermission currentUser)
    {
      this.source = source;
      this.currentUser = currentUser;
    }

    public TemplateOccurrence Source { get { return source; } }

    public int? QuantityId { get { return source.QuantityId; } }

    public int GrossQuantity { get { return source.Quantity; } }

    public int? ArticleId
    {
      get
      {
        return source.ArticleId;
      }
    }

    public int? ListType
    {
      get
      {
        // Gives null when the template occurrence has no equipment list type.
        return source.EquipmentListType?.Id;
      }
    }

    public string Comment { get { return source.Comment; } }

    public string Priority
    {
      get
      {
        // Returns the priority value, while InstanceAttributeValues shows its description; both
        // are null-safe when no priority is set.
        return source.Priority?.Priority;
      }
    }

    public bool IsEditable
    {
      get
      {
        return !source.IsReadOnly(currentUser);
      }
    }

    /// <summary>
    /// Three fixed entries in the order owner, priority, comment, with an empty string for each
    /// missing value; no user-defined attributes are added here.
    /// </summary>
    public IEnumerable<Tuple<string, string>> InstanceAttributeValues
    {
      get
      {
        var values = new[]
        {
          new { Label = Language.GetLang("LANG_OWNER"), Value = source.Owner?.Name ?? string.Empty },
          new { Label = Language.GetLang("LANG_PRIORITY"), Value = source.Priority?.PriorityDescription ?? string.Empty },
          new { Label = Language.GetLang("LANG_COMMENT"), Value = source.Comment ?? string.Empty },
        }.Select(x => Tuple.Create(x.Label, x.Value));
        return values;
      }
    }

    public OccurrenceHost Host => OccurrenceHost.Template;

    /// <summary>
    /// Always 0 for templates, as is RealExistingQuantity.
    /// </summary>
    public int PlannedExistingQuantity
    {
      get
      {
        return 0;
      }
    }

    public int RealExistingQuantity
    {
      get
      {
        return 0;
      }
    }

    /// <summary>
    /// A plain settable flag, not derived from the template occurrence.
    /// </summary>
    public bool HasSubArticles { get; set; }

    public object GetValue(IAttributeDefinition attributeDefinition)
    {
      return source.GetValue(attributeDefinition);
    }
  }
}
