/*
 * Presents a Domain.Occurrence as an IAmPlannedOccurrence by reading the wrapped occurrence on
 * every property access, so values always follow its current state. Read-only state is checked
 * against the current project's current user, the host is fixed to Area, and the label and
 * attribute list are built from localized texts.
 */
using AddIns;
using Domain;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Torvoza.Galtenix.Addins
{
    using Language = Languages.Language;
  public class OccurrenceSyncItem : IAmPlannedOccurrence
  {
    private readonly Domain.Occurrence source;

    public OccurrenceSyncItem(Domain.Occurrence source)
    {
      this.source = source;
    }

    public Domain.Occurrence Source { get { return source; } }

    /// <summary>
    /// Each read asks ProjectBase.CurrentInstance for its user at that moment, so a current project
    /// must be set; IsEditable is its negation.
    /// </summary>
    public bool IsReadOnly
    {
      get
      {
        return source.IsReadOnly(Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance.CurrentUser);
      }
    }

    public int? QuantityId { get { return source.QuantityId; } }

    public int GrossQuantity { get { return source.Quantity; } }

    public int RoomId
    {
      get
      {
        return source.RoomId;
      }
    }

    public int? ArticleId
    {
      get
      {
        return source.Article?.Id;
      }
    }

    /// <summary>
    /// Zero or negative ids mean no primary system: 0 gives null and 12 gives 12.
    /// </summary>
    public int? PrimarySystemId
    {
      get
      {
        return source.PrimarySystemId > 0
          ? source.PrimarySystemId
          : new int?();
      }
    }

    public int? ListType
    {
      get
      {
        return source.EquipmentListTypeId;
      }
    }

    public string Comment { get { return source.Comment; } }

    public string Priority
    {
      get
      {
        return source.Priority?.Priority;
      }
    }

    public bool IsEditable => !IsReadOnly;

    public OccurrenceHost Host => OccurrenceHost.Area;

    public int PlannedExistingQuantity
    {
      get
      {
        return source.ExistingQuantity;
      }
    }

    public int RealExistingQuantity
    {
      get
      {
        return source.RealExistingQuantity;
      }
    }

    /// <summary>
    /// Yields owner, priority description and comment first, with an empty string when missing. It
    /// then adds each dyn-GUI attribute of the contained items whose value converts to a non-empty
    /// string, labeled by its definition. The query is deferred, so each enumeration reads the
    /// occurrence again.
    /// </summary>
    public IEnumerable<Tuple<string, string>> InstanceAttributeValues
    {
      get
      {
        var userDefinedAttrs = source.GetContainedItemsTuple()
          .Select(t => t.Item1.GetAttributeDefinition())
          .IgnoreNulls()
          .Where(def => def.IsDynGui())
          .Select(def => new { def.Label, Value = Convert.ToString(source.GetValue(def)) })
          .Where(t => !string.IsNullOrEmpty(t.Value));
        var values = new[]
        {
          new { Label = Language.GetLang("LANG_OWNER"), Value = source.Owner?.Name ?? string.Empty },
          new { Label = Language.GetLang("LANG_PRIORITY"), Value = source.Priority?.PriorityDescription ?? string.Empty },
          new { Label = Language.GetLang("LANG_COMMENT"), Value = source.Comment ?? string.Empty },
        }.Concat(userDefinedAttrs).Select(x => Tuple.Create(x.Label, x.Value));
        return values;
      }
    }

    /// <summary>
    /// A plain settable flag, not derived from the occurrence.
    /// </summary>
    public bool HasSubArticles { get; set; }

    /// <summary>
    /// With RoomId 42 the room text is the room's function number, or "42" in invariant culture
    /// when Room is not loaded. A RoomId of 0 or less uses the no-room text, which takes only the
    /// article number, empty without an article.
    /// </summary>
    public string Label
    {
      get
      {
        if (RoomId > 0)
        {
          var articleNumber = source.Article != null ? source.Article.Number : string.Empty;
          var roomNumber = source.Room != null ? source.Room.RoomFunctionNumber : RoomId.ToString(CultureInfo.InvariantCulture);
          return string.Format(Language.GetLang("LANG_ARTICLE_OCCURRENCE_FOR_ROOM"), articleNumber, roomNumber);
        }

        return string.Format(Language.GetLang("LANG_ARTICLE_OCCURRENCE_NO_ROOM"), source.Article != null ? source.Article.Number : string.Empty);
      }
    }

    public object GetValue(IAttributeDefinition attributeDefinition)
    {
      return source.GetValue(attributeDefinition);
    }
  }
}
