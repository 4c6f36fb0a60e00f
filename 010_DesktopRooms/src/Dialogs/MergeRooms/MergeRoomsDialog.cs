/*
 * Shows a merge preview for two rooms and returns the comparison results the user keeps. It
 * collects the occurrence ids used on either side, loads those occurrences in one filtered query,
 * and wraps each comparison result in a list item with its source and target occurrence. After a
 * confirmed modal, only the items still marked as included are returned.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Domain.Services;
using Frontend.WPF.Dialogs;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Language = Languages.Language;

namespace Desktop.Rooms.Dialogs.MergeRooms
{
	internal class MergeRoomsDialog : IMergeRoomsDialog
	{
		private readonly IDialogHelper dialogHelper;
		private readonly DbItemBuilder<Occurrence> occurrenceMapperBuilder;

		public MergeRoomsDialog(IDialogHelper dialogHelper, DbItemBuilder<Occurrence> occurrenceMapperBuilder)
		{
			this.dialogHelper = dialogHelper;
			this.occurrenceMapperBuilder = occurrenceMapperBuilder;
		}

		public IEnumerable<OccurrenceComparisonResult> ShowMergePreview(Room sourceRoom, Room targetRoom, IEnumerable<OccurrenceComparisonResult> occurrenceComparisonResults)
		{
			// A result with no id on a side adds nothing for that side.
			var occurrenceIds = occurrenceComparisonResults.Where(o => o.SourceOccurrenceId.HasValue).Select(o => o.SourceOccurrenceId.Value).AsList();
			occurrenceIds.AddRangeUnique(occurrenceComparisonResults.Where(o => o.TargetOccurrenceId.HasValue).Select(o => o.TargetOccurrenceId.Value));
			var occurrences = occurrenceMapperBuilder.Filter(filter => filter.Where(o => o.Id).In(occurrenceIds)).Get().AsList();

			var mergeRoomsView = new MergeRoomsView();
			var mergedRoomViewModel = (MergeRoomsViewModel)mergeRoomsView.DataContext;
			// FirstOrDefault yields null when a side has no id or its occurrence was not loaded,
			// so list items get a null source or target in those cases.
			mergedRoomViewModel.OccurrenceComparisonResultListItems = new System.Collections.ObjectModel.ObservableCollection<OccurrenceComparisonResultListItem>(
				occurrenceComparisonResults.Select(ocr => new OccurrenceComparisonResultListItem(sourceRoom, targetRoom, ocr, occurrences.FirstOrDefault(o => o.Id == ocr.SourceOccurrenceId), occurrences.FirstOrDefault(o => o.Id == ocr.TargetOccurrenceId))));

			if (dialogHelper.ShowModal(mergeRoomsView, mergedRoomViewModel, Language.GetLang("LANG_MERGE_ROOM") + " " + sourceRoom.FunctionNumberAndName + " --> " + targetRoom.FunctionNumberAndName))
			{
				return mergedRoomViewModel.OccurrenceComparisonResultListItems.Where(listItem => listItem.IsIncluded).Select(listItem => listItem.ComparisonResult).AsList();
			}

			// When the modal is not confirmed, the caller gets an empty list, not null.
			return new List<OccurrenceComparisonResult>();
		}
	}
}
