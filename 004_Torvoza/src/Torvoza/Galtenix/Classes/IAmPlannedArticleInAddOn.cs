/*
 * Extends a planned article; its family file id changes only through SetFamilyFileId, since the
 * property has no setter.
 */
using AddIns;

namespace Torvoza.Galtenix.Classes {
  public interface IAmPlannedArticleInAddOn : IAmPlannedArticle {
    bool IsToBeDrawn { get;  }
    string LabelWithLinkInfo { get;  }
    bool HasFamilyFile { get;  }
    int FamilyFileId { get; }
    bool IsNew { get; }
    void SetFamilyFileId( int fileId);
  }
}
