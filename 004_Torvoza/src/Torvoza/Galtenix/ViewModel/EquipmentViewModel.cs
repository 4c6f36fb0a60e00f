using System;
using System.Collections.Generic;
using System.Windows.Media;
using AddIns;
using Domain;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.AggregateOccurrences;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.ViewModel
{
    /// <summary>
    /// One row of the planned-versus-designed equipment lists of the add-ins: the item planned for a
    /// room in galteNix (its occurrences) beside the objects of that item found in the model room.
    /// The add-ins fill the model side; the planned side is set through <see cref="SetGaltenixInfo(Article, IEnumerable{IAmPlannedOccurrence})"/>.
    /// </summary>
    public abstract class EquipmentViewModel : ViewModelBase
    {
        private readonly IItemPropertyMapper<FakeAggregateOccurrence> itemPropertyMapper;

        protected EquipmentViewModel(AbstractRoom room, IItemPropertyMapper<FakeAggregateOccurrence> itemPropertyMapper)
        {
            this.Room = room;
            this.itemPropertyMapper = itemPropertyMapper;
        }

        /// <summary>
        /// The galteNix room of the model room; null when the model room is linked to none.
        /// </summary>
        public AbstractRoom Room { get; }

        public Article Article { get; private set; }

        /// <summary>
        /// The occurrences of <see cref="Article"/> planned in <see cref="Room"/>; null while no item is known.
        /// </summary>
        public AggregatedRoomArticleOccurrence Occurrences { get; private set; }

        /// <summary>
        /// Called after each <see cref="Refresh"/>, so the list can update what depends on the row.
        /// </summary>
        public Action<EquipmentViewModel> Updated { get; set; }

        public string ModelRoomName { get; set; }

        public string ModelRoomNumber { get; set; }

        public bool HasModelObject { get; set; }

        /// <summary>
        /// Model objects counted in the room, linked models included.
        /// </summary>
        public long ModelCountTotal { get; set; }

        /// <summary>
        /// Model objects counted in the room of the current model only.
        /// </summary>
        public long ModelCountCurrentModel { get; set; }

        public ImageSource ModelPreviewImage { get; set; }

        /// <summary>
        /// Planned (gross) quantity of all occurrences of the row.
        /// </summary>
        public int GrossCount => this.Occurrences?.Quantity ?? 0;

        /// <summary>
        /// Difference between design and plan: ModelCountTotal - GrossCount.
        /// </summary>
        public long DiffGrossModeledCount => this.ModelCountTotal - this.GrossCount;

        public string GaltenixArticleLable => this.Article?.Label ?? string.Empty;

        public string GaltenixOccurrencesComments => this.Occurrences?.Comments ?? string.Empty;

        /// <summary>
        /// The item is meant to be modelled.
        /// </summary>
        public bool ToBeDrawn => this.Article != null && this.Article.ToBeModeled;

        /// <summary>
        /// Sort key of the list: rows both planned and modelled first, then planned only, then
        /// modelled rows of no galteNix item.
        /// </summary>
        public int LinkSortStatus => this.Article == null ? 2 : this.HasModelObject ? 0 : 1;

        /// <summary>
        /// Planned data can only be written for a model room that is linked to a galteNix room.
        /// </summary>
        public bool IsAddableToGaltenix => this.Room != null;

        /// <summary>
        /// The item is known but not planned in the room yet, while the model holds it.
        /// </summary>
        public bool CanAddToGaltenix => this.IsAddableToGaltenix && this.HasModelObject && this.ModelCountTotal > 0
                                        && this.Occurrences != null && this.Occurrences.CanAddOccurrence;

        /// <summary>
        /// The planned quantity differs from the modelled one and the occurrences may be changed.
        /// </summary>
        public bool CanUpdateGaltenix => this.HasModelObject && this.Occurrences != null && this.Occurrences.NumberOfOccurrences > 0
                                         && this.ModelCountTotal != this.GrossCount && this.Occurrences.CanUpdateOccurrence;

        /// <summary>
        /// Planned, but nothing of it is in the model, and all its occurrences may be deleted.
        /// </summary>
        public bool CanDeleteFromGaltenix => this.ModelCountTotal == 0 && this.Occurrences != null && this.Occurrences.CanDeleteOccurrence;

        public abstract bool CanCreateNewInGaltenix { get; }

        public abstract IEnumerable<ContextMenuItemViewModel> ContextMenuItems { get; }

        public void SetGaltenixInfo(Article article)
        {
            this.SetGaltenixInfo(article, null);
        }

        public void SetGaltenixInfo(Article article, IEnumerable<IAmPlannedOccurrence> occurrences)
        {
            this.Article = article;
            this.Occurrences = article != null && this.Room != null
                ? new AggregatedRoomArticleOccurrence(this.Room, article, occurrences)
                : null;
            this.Refresh();
        }

        /// <summary>
        /// Value of a column of the planned item: the columns are attributes of the aggregated
        /// occurrence, read here from the row's item (or room) through that relation.
        /// </summary>
        public object GetValue(AttributeDefinition definition)
        {
            if (definition == null)
            {
                return string.Empty;
            }

            if (this.Article != null && this.itemPropertyMapper.CanGetPropertyRecursiveByIdForRelatedRelation(definition.StringId, o => o.Article))
            {
                return this.Article.GetValue(this.itemPropertyMapper.GetPropertyRecursiveByIdForRelatedRelation(definition.StringId, o => o.Article));
            }

            if (this.Room is Room room && this.itemPropertyMapper.CanGetPropertyRecursiveByIdForRelatedRelation(definition.StringId, o => o.Room))
            {
                return room.GetValue(this.itemPropertyMapper.GetPropertyRecursiveByIdForRelatedRelation(definition.StringId, o => o.Room));
            }

            return string.Empty;
        }

        /// <summary>
        /// Tells the view that the counts, labels and actions of the row may have changed.
        /// </summary>
        public virtual void Refresh()
        {
            this.OnPropertyChanged(string.Empty);
            this.Updated?.Invoke(this);
        }
    }
}
