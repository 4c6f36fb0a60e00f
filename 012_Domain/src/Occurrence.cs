/*
 * Models one placement of an article, optionally in a room, with the quantities it carries through
 * tender, agreement, order and consignation. Most quantity fields have private setters and are
 * only read here, to derive ProcurementStage. That stage feeds IsLockedInProcurement, which in
 * turn feeds IsReadOnly, CanAssignProduct and CanManipulateImage. The Source code drives the
 * template, derived and sub-occurrence flags and the first part of the status text. Three DbFilter
 * properties select file ids through separate map tables for the occurrence, its article and its
 * product.
 */
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Linq;

namespace Domain
{
  [DebuggerDisplay("Id={ObjectId}, Quantity id: {QuantityId}, ArticleId: {ArticleId}, Room id: {RoomId}, UniqueId: {UniqueId}")]
  public class Occurrence : AbstractOccurrence, ISupportImage, ISupportFile<OccurrenceFile>
  {
    /// <summary>
    /// Backing field for RoomEquipmentType, whose setter also keeps Room, EquipmentListType and
    /// EquipmentListTypeId in step.
    /// </summary>
    private RoomEquipmentType roomEquipmentType;

    public int? ParentOccurrenceId { get; set; }

    public int Id { get; set; }

    public int UniqueId { get; set; }

    public string RunNo { get; set; }

    public string ClassificationNumber { get; set; }    

    public string Name { get; set; }

    public int ExistingQuantity { get; set; }

    public int RealExistingQuantity { get; private set; }

    public int NetQuantity { get; private set; }

    public int? TenderQuantity { get; private set; }

    public int? TenderQuantityOption { get; private set; }

    public bool IsTenderLocked { get; private set; }

    public int? AgreementQuantity { get; private set; }

    public int? AgreementQuantityOption { get; private set; }

    public int? OrderQuantity { get; private set; }

    public int? AdditionOrderQuantity { get; private set; }    

    public int? OrderCount { get; private set; }

    public int? IndividualCount { get; private set; }

    public int? ConsignationCount { get; private set; }

    public int? ReceivedQuantity { get; private set; }

    /// <summary>
    /// True should only mean intention to include in tender when changes are made.
    /// </summary>
    public bool ToTender { get; set; }

    /// <summary>
    /// In this class only the RoomEquipmentType setter writes this, falling back to 0 when there is
    /// no list type.
    /// </summary>
    public int EquipmentListTypeId { get; private set; }

    /// <summary>
    /// If Sub PackageArticles
    /// </summary>
    public IList<Occurrence> SubOccurrences { get; set; }

    public SubArticleCategory SubArticleCategory { get; private set; }

    public RoomEquipmentType RoomEquipmentType
    {
      get
      {
        return roomEquipmentType;
      }
      set
      {
        roomEquipmentType = value;
        // Room and list type are copied only when at least one is set; a non-null value with both
        // null leaves the previous Room and type unchanged. If only Room is set,
        // the list type id becomes 0.
        if (roomEquipmentType != null && (roomEquipmentType.Room != null || roomEquipmentType.EquipmentListType != null))
        {
          Room = value.Room;
          EquipmentListType = value.EquipmentListType;
          EquipmentListTypeId = value.EquipmentListType?.Id ?? 0;
        }
        else if (roomEquipmentType == null)
        {
          Room = null;
          EquipmentListType = null;
          EquipmentListTypeId = 0;
        }
      }
    }

    public string Source { get; set; }

    public Product Product { get; set; }

    /// <summary>
    /// Yields an empty string unless all four attributes are found by StringId; if a StringId
    /// repeats, FirstOrDefault takes the first match.
    /// </summary>
    public override string Status
    {
      get
      {
        var articleFuncNo = Attributes.FirstOrDefault(a => a.Definition.StringId == "sub_item_to_parent_func_no");
        var originalArticleFuncNoDef = Attributes.FirstOrDefault(a => a.Definition.StringId == "original_article_func_no");
        var subArticleCount = Attributes.FirstOrDefault(a => a.Definition.StringId == "sub_item_count");

        var occurrenceChangeStatusDef = Attributes.FirstOrDefault(a => a.Definition.StringId == "occurrence_change_status");
        if (articleFuncNo != null && originalArticleFuncNoDef != null && subArticleCount != null && occurrenceChangeStatusDef != null)
        {
          return GetStatus(articleFuncNo.Definition, subArticleCount.Definition, originalArticleFuncNoDef.Definition, occurrenceChangeStatusDef.Definition);
        }
        return String.Empty;
      }
    }

    /// <summary>
    /// Checks run from the latest stage to the earliest, so the first match wins. For example,
    /// TenderQuantity 5 with OrderQuantity 5 reports Order, and new occurrences report
    /// NotInProcurement before any quantity is looked at.
    /// </summary>
    public ProcurementStage ProcurementStage
    {
      get
      {
        if (IsNew)
        {
          return ProcurementStage.NotInProcurement;
        }

        // A null OrderCount never counts as complete, but OrderCount 0 with ConsignationCount 0
        // does, and so does 3 with 3.
        if (OrderCount != null
          && OrderCount == ConsignationCount)
        {
          return ProcurementStage.ConsingationComplete;
        }

        // Reached only when the counts differ, so 1 consigned of 3 ordered reports
        // ConsingationError.
        if (ConsignationCount != null
            && ConsignationCount > 0)
        {
          return ProcurementStage.ConsingationError;
        }

        if (AdditionOrderQuantity != null)
        {
          return ProcurementStage.AdditionOrder;
        }
        if (OrderQuantity != null)
        {
          return ProcurementStage.Order;
        }
        if (AgreementQuantity != null)
        {
          return ProcurementStage.Agreement;
        }
        if (TenderQuantity != null)
        {
          return ProcurementStage.Tender;
        }
        return ProcurementStage.NotInProcurement;
      }
    }

    public int PrimarySystemId { get; private set; }

    public string ProjectId { get; set; }

    public int? AgreementId { get; set; }

    public int? OrderId { get; set; }

    public int? ProductId { get; set; }

    public Agreement Agreement { get; private set; }

    public Order Order { get; private set; }

    public Tender Tender { get; private set; }

    /// <summary>
    /// Systems in which the occurrence is a part of 
    /// </summary>
    public IList<System> MemberOfSystems { get; set; }

    /// <summary>
    /// Systems in which the occurrence is root
    /// </summary>
    public IList<System> RootInSystems { get; set; }

    public bool IsRootInSystems => RootInSystemsCount > 0;

    public bool IsSystemComponent => IsRootInSystems || IsTypeSystemClassified;

    public int RootInSystemsCount { get; set; }

    public Room Room { get; private set; }

    public Responsibility Responsibility { get; set; }

    public int RoomId { get; private set; }

    /// <summary>
    /// A room occurrence without a quantity id is read-only whatever the permission; otherwise any
    /// permission above LimitedWrite makes it read-only.
    /// </summary>
    public bool IsRelatedDataReadOnly
    {
      get
      {
        if (!QuantityId.HasValue && RoomId > 0)
        {
          return true;
        }

        return UserPermission > PermissionLevel.LimitedWrite;
      }
    }

    public override bool IsSwappable
    {
      get
      {
        // True when there is no RoomEquipmentType or its status is anything other than
        // FromTemplate, so equipment with FromTemplate status is never swappable.
        bool isFromTemplate = RoomEquipmentType == null || RoomEquipmentType.EquipmentStatus != EquipmentStatus.FromTemplate;
        bool isNotReadOnly = !IsRelatedDataReadOnly;
        bool isNotNew = !IsNew;
        return isFromTemplate && isNotReadOnly && isNotNew && Article != null;
      }
    }

    public bool IsDerivable
    {
      get
      {
        // Needs both Derived status and template source "t"; IsReadOnly uses this to keep such
        // template occurrences editable.
        return RoomEquipmentType != null && RoomEquipmentType.EquipmentStatus == EquipmentStatus.Derived && IsTemplateOccurrence;
      }
    }

    public bool IsTemplateOccurrence
    {
      get
      {
        return IsSource("t");
      }
    }

    public bool IsDerivedOccurrence
    {
      get
      {
        // Source "d" always counts as derived, while "u" counts only when the room equipment
        // status is Derived.
        return IsSource("d") || (IsSource("u") && RoomEquipmentType != null && RoomEquipmentType.EquipmentStatus == EquipmentStatus.Derived);
      }
    }

    public override bool IsSubOccurrence
    {
      get
      {
        return IsSource("s");
      }
    }

    /// <summary>
    /// A missing Article gives an empty article number rather than failing, and the room function
    /// number is added only when Room is set.
    /// </summary>
    public string Label
    {
      get
      {
        if (Room != null)
        {
          var articleNo = Article != null ? Article.Number : string.Empty;
          var roomFuncNo = Room.RoomFunctionNumber;
          return Language.GetLang("LANG_ARTICLE_OCCURRENCE_FOR_ROOM", articleNo, roomFuncNo);
        }
        return Language.GetLang("LANG_ARTICLE_OCCURRENCE_NO_ROOM", Article != null ? Article.Number : string.Empty);
      }
    }

    /// <summary>
    /// Matches the systems whose SystemComponent is this occurrence.
    /// </summary>
    public DbFilter SystemsFilter
      => DbFilter.For<System>(f => f.Where(s => s.SystemComponent).IsEqualTo(this));

    public IList<OccurrenceGuid> Guids { get; set; }

    /// <summary>
    /// Keyed on the article id, so it finds files attached to the article rather than to this
    /// occurrence.
    /// </summary>
    public DbFilter ArticleFilesFilter
    {
      get
      {
        var sql = "fileid IN (SELECT fileid from article_file_map WHERE article_id = :article_id)";
        var param = new ParamDictionary {{ "article_id", Article.Id }};
        return new DbFilter(sql, param);
      }
    }

    public DbFilter FilesFilter
    {
      get
      {
        string sql = "fileid IN (SELECT fileid from occurrence_file_map WHERE occurrence_id = :id)";
        var param = new ParamDictionary { { "id", Id } };
        return new DbFilter(sql, param);
      }
    }

    /// <summary>
    /// A missing product returns DbFilter.NoMatch, so no query is built on an absent id.
    /// </summary>
    public DbFilter ProductFilesFilter
    {
      get
      {
        if (Product == null)
        {
          return DbFilter.NoMatch;
        }

        var sql = "fileid IN (SELECT fileid from offered_article_file_map WHERE offered_article_id = :product_id)";
        var param = new ParamDictionary { { "product_id", Product.Id } };
        return new DbFilter(sql, param);
      }
    }

    public bool IsTypeSystemClassified { get; set; }

    /// <summary>
    /// Feeds the DebuggerDisplay text with the occurrence Id.
    /// </summary>
    protected override object ObjectId => Id;

    /// <summary>
    /// The checks run in order and the first true one wins. Sub-occurrences and non-derivable
    /// template occurrences are always read-only. A system component is read-only for users whose
    /// SystemRights are above LimitedWrite, and a procurement lock applies last.
    /// </summary>
    public override bool IsReadOnly(IUserPermission user)
    {
      if (UserPermission > PermissionLevel.LimitedWrite)
      {
        return true;
      }

      if (IsTemplateOccurrence && !IsDerivable)
      {
        return true;
      }

      if (IsSubOccurrence)
      {
        return true;
      }

      if (IsSystemComponent && user.SystemRights > PermissionLevel.LimitedWrite)
      {
        return true;
      }

      if (IsLockedInProcurement())
      {
        return true;
      }

      return false;
    }

    public bool IsLockedInProcurement()
    {
      // Compares enum values numerically, so any stage above Tender locks, and so does a tender
      // lock on its own.
      if (ProcurementStage > ProcurementStage.Tender || IsTenderLocked)
      {
        return true;
      }

      // A room occurrence with no quantity id is treated as locked even when it is not yet in
      // procurement.
      if (RoomId > 0)
      {
        if (!QuantityId.HasValue)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Allowed only when unlocked and UserPermission is at or below LimitedWrite.
    /// </summary>
    public bool CanAssignProduct()
    {
      if (IsLockedInProcurement())
      {
        return false;
      }

      return UserPermission <= PermissionLevel.LimitedWrite;
    }

    /// <summary>
    /// Builds the status text in a fixed order: the source label, the sub-article count, the
    /// replaced article, the option quantity, consignation, the room and agreement note, and
    /// finally the change status. Each part after the first is appended through Concatenate with a
    /// ", " separator.
    /// </summary>
    public string GetStatus(IAttributeDefinition parentArticleFuncNo, IAttributeDefinition subArticleCount, IAttributeDefinition originalArticleFuncNoDef, IAttributeDefinition occurrenceChangeStatusDef)
    {
      int count = (int)GetValue(subArticleCount);
      string status = string.Empty;
      // Uses == here, unlike IsSource, so "u", "t", "d" and "s" must match exactly; any other
      // Source gives no source label.
      if (Source == "u")
      {
        status = string.Empty;
      }
      else if (Source == "t")
      {
        status = Language.GetLang("LANG_FROM_STD_ROM");
      }
      else if (Source == "d")
      {
        status = Language.GetLang("LANG_DERIVED");
      }
      else if (Source == "s")
      {
        status = $"{Language.GetLang("LANG_SUB_ARTICLE_FOR")} {GetValue(parentArticleFuncNo)}";
      }

      // A count of 1 picks the singular wording and 2 or more the plural; 0 adds nothing.
      if (count == 1)
      {
        status = status.Concatenate($"{count} {Language.GetLang("LANG_ONE_SUB_ARTICLE").CultureToLower()}", ", ");
      }
      else if (count > 1)
      {
        status = status.Concatenate($"{count} {Language.GetLang("LANG_SUB_ARTICLE").CultureToLower()}", ", ");
      }

      var originalArticleFuncNo = GetValue(originalArticleFuncNoDef);
      if (originalArticleFuncNo != null)
      {
        status = status.Concatenate($"{Language.GetLang("LANG_REPLACES")} {originalArticleFuncNo}", ", ");
      }

      // The agreement option takes precedence: AgreementQuantityOption 2 with TenderQuantityOption
      // 5 shows 2. Null values compare false against 0.
      if (AgreementQuantityOption > 0)
      {
        status = status.Concatenate($"{AgreementQuantityOption} {Language.GetLang("LANG_IN")} {Language.GetLang("LANG_OPTION").CultureToLower()}", ", ");
      }
      else if (TenderQuantityOption > 0)
      {
        status = status.Concatenate($"{TenderQuantityOption} {Language.GetLang("LANG_IN")} {Language.GetLang("LANG_OPTION").CultureToLower()}", ", ");
      }

      // The condition tests ConsignationCount, but the text shows ReceivedQuantity.
      if (ConsignationCount > 0)
      {
        status = status.Concatenate($"{ReceivedQuantity} {Language.GetLang("LANG_IN")} {Language.GetLang("LANG_CONSIGNATION").CultureToLower()}", ", ");
      }

      // For a room occurrence without a quantity id, a null AgreementQuantity selects the
      // addition-order text and any value selects the new-in-agreement text.
      if (QuantityId == null && RoomId > 0)
      {
        status = status.Concatenate(AgreementQuantity == null ? Language.GetLang("LANG_ADDTION_ORDER") : Language.GetLang("LANG_NEW_IN_AGREEMENT"), ", ");
      }

      int changeStatus = (int)GetValue(occurrenceChangeStatusDef);
      // Values of 0 or below skip the check and add nothing. Positive values not defined in
      // OccurrenceChangeStatus throw ArgumentException, and Unique adds no text.
      if (changeStatus > 0)
      {
        if (!Enum.IsDefined(typeof(OccurrenceChangeStatus), changeStatus))
        {
          throw new ArgumentException($"Database function get_occurrence_change_status returned invalid {nameof(OccurrenceChangeStatus)}: {changeStatus}");
        }
        switch ((OccurrenceChangeStatus)changeStatus)
        {
          case OccurrenceChangeStatus.Unique:
            break;
          case OccurrenceChangeStatus.Copied:
            status = status.Concatenate(Language.GetLang("LANG_COPIED"), ", ");
            break;
          case OccurrenceChangeStatus.CopiedSourceDeleted:
            status = status.Concatenate(Language.GetLang("LANG_COPIED") + " - " + Language.GetLang("LANG_SOURCE_DELETED"), ", ");
            break;
          default:
            break;
        }
      }

      return status;
    }

    /// <summary>
    /// Image editing follows IsReadOnly for the given user.
    /// </summary>
    public bool CanManipulateImage(IUserPermission userPermission)
    {
      return !IsReadOnly(userPermission);
    }

    /// <summary>
    /// A null Source never matches, and non-null values are compared through TechnicalEquals.
    /// </summary>
    private bool IsSource(string s)
    {
      return Source != null && Source.TechnicalEquals(s);
    }
  }
}
