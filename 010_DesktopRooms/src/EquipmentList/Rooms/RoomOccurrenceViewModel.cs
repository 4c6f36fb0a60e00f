/*
 * Row view model for one room occurrence in an equipment list. It picks a text colour from the
 * occurrence's state and keys the row by the occurrence id.
 */
using Desktop.Rooms.EquipmentList.Finishes;
using Domain;
using System.Diagnostics;
using System.Windows.Media;

namespace Desktop.Rooms.EquipmentList.Rooms
{
  [DebuggerDisplay("Article Number: {RoomOccurrence.Article.Number}, Id={RoomOccurrence.ObjectId}, Quantity id: {RoomOccurrence.QuantityId}, ArticleId: {RoomOccurrence.ArticleId}, Room id: {RoomOccurrence.RoomId}, UniqueId: {RoomOccurrence.UniqueId}")]
  public class RoomOccurrenceViewModel : OccurrenceViewModel<Occurrence>
  {
    public RoomOccurrenceViewModel(Occurrence occurrence, EquipmentListCategoryGroup categoryGroup, IUserPermission userPermission) : base(categoryGroup, userPermission)
    {
      // The same occurrence is stored both as the base Item and as the typed RoomOccurrence.
      Item = RoomOccurrence = occurrence;
    }
    public Occurrence RoomOccurrence { get; }

    /// <summary>
    /// Checks run in order and the first match wins: grey, then red, then orange, then black; a new
    /// occurrence that is also derived shows red.
    /// </summary>
    public override Brush TextColor
    {
      get
      {
        Occurrence occurrence = Item;
        if (occurrence.IsReadOnly(UserPermission) && !HasChanges && occurrence.IsRelatedDataReadOnly)
        {
          // unchanged read only articles with read only related data are grey
          return Grey;
        }
        if (IsNew || IsDeleted || HasChanges)
        {
          // New articles, ready for deletion and with changes are red
          return Red;
        }
        if (occurrence.IsDerivedOccurrence){
          // derived from QuantityType are orange
          return Orange;
        }

        return Brushes.Black;
      }
    }
    /// <summary>
    /// The row key is the occurrence's Id rendered as a string.
    /// </summary>
    public override string UniqueRowId => RoomOccurrence.Id.ToString();
  }
}
