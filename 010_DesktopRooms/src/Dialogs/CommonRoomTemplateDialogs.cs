/*
 * Opens modal pickers for room templates and hands back what the user chose. Each public entry
 * point chooses a localized title, and for template pickers a ShowType filter, then delegates to
 * one of two private helpers. Each helper gets a view model from an injected factory inside a
 * "Dialog" mediator scope and shows it modally through the dialog helper. It reads results only
 * when the view model reports a positive DialogResult after closing. Relation selection writes its
 * answers back into the request and returns a bool, while template selection returns the chosen
 * RoomTemplate or null on cancel.
 */
using Desktop.Common.CommonDialogs;
using Desktop.Common.DialogServices.DialogConfigurations;
using Desktop.Common.Perspective;
using Desktop.Rooms.RoomTemplateList;
using Domain;
using Frontend.WPF.Dialogs;
using Languages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Rooms.Dialogs
{
  public class CommonRoomTemplateDialogs : ICommonRoomTemplateDialogs
  {
    /// <summary>
    /// Called once for each relation dialog opening to obtain the view model that the dialog is
    /// bound to.
    /// </summary>
    private readonly Func<RoomTemplateRelationViewModel> getRoomTemplateRelationViewModel;
    private readonly IDialogHelper dialogHelper;
    /// <summary>
    /// Called once for each template picker opening, in the same way as the relation factory above.
    /// </summary>
    private readonly Func<SelectRoomTemplateViewModel> getSelectRoomTemplateViewModel;

    public CommonRoomTemplateDialogs(Func<RoomTemplateRelationViewModel> getRoomTemplateRelationViewModel, IDialogHelper dialogHelper, Func<SelectRoomTemplateViewModel> getSelectRoomTemplateViewModel)
    {
      this.getRoomTemplateRelationViewModel = getRoomTemplateRelationViewModel;
      this.dialogHelper = dialogHelper;
      this.getSelectRoomTemplateViewModel = getSelectRoomTemplateViewModel;
    }

    public RoomTemplate SelectEquipmentTemplate(SelectEquipmentTemplateDialogConfiguration request)
    {
      return SelectTemplate(request, ShowType.All, Language.GetLang("LANG_SELECT_ROOM_TEMPLATE_OR_ITEM_LIST_TEMPLATE"));
    }

    public RoomTemplate SelectRDSTemplate(SelectRDSTemplateDialogConfiguration request)
    {
      return SelectTemplate(request, ShowType.OnlyRoom, Language.GetLang("LANG_SELECT_RDS"));
    }

    public bool SelectRoomTemplateRelation(SelectRoomTemplateDialogConfigurationBaseRelation request)
    {
      return SelectRoomTemplateRelation(request, Language.GetLang("LANG_MORE_OPTIONS"));
    }

    public RoomTemplate SelectRoomTemplate(SelectRoomTemplateDialogConfiguration request)
    {
      var showType = ShowType.RoomAndEquipmentlist;
      // The default shows rooms and equipment lists; the picker narrows to rooms only when
      // ShowEquipmentList is false.
      if (request.ShowEquipmentList == false) showType = ShowType.OnlyRoom;
      return SelectTemplate(request, showType, Language.GetLang("LANG_CHOOSE_STANDARDROOM"));
    }

    private bool SelectRoomTemplateRelation(SelectRoomTemplateDialogConfigurationBaseRelation request, string title)
    {
      // Showing the dialog and reading its result both happen inside this scope, which is disposed
      // when the block ends, including on the early return.
      using (new NewMediatorScope("Dialog"))
      {
        SelectRoomTemplateRelationDialog selectRoomTemplateRelationDialog = new SelectRoomTemplateRelationDialog() { Title = title };
        RoomTemplateRelationViewModel roomTemplateRelationViewModel = getRoomTemplateRelationViewModel();
        roomTemplateRelationViewModel.DialogOptions.RoomTemplate = request.RoomTemplate;

        dialogHelper.ShowModal(selectRoomTemplateRelationDialog, roomTemplateRelationViewModel);

        // On cancel the request is left untouched, so callers must check the returned bool before
        // reading the copy flags.
        if (!roomTemplateRelationViewModel.DialogResult) return false;
        
        // The user's choices are written into the request object itself; a true return tells the
        // caller they are now filled in.
        request.CopyStandardArea = roomTemplateRelationViewModel.CopyArea;
        request.CopyTemplateName = roomTemplateRelationViewModel.CopyName;
        request.CopyRDS = roomTemplateRelationViewModel.CopyRDS;
        // Only checked equipment list types are kept, so the list is empty when the user ticked
        // none.
        request.SelectedEquipmentListTypes = new List<EquipmentListType>(roomTemplateRelationViewModel.EquipmentListTypes
          .Where(x => x.Checked)
          .Select(x => x.EquipmentListType));
      }
      
      return true;
    }

    private RoomTemplate SelectTemplate(TemplateDialogConfigurationBase request, ShowType type, string title)
    {
      RoomTemplate selectedElement = null;
      using (new NewMediatorScope("Dialog"))
      {
        SelectRoomTemplateDialog selectRoomTemplateRelationDialog = new SelectRoomTemplateDialog
        {
          Title = title
        };
        SelectRoomTemplateViewModel selectRoomTemplateViewModel = getSelectRoomTemplateViewModel();
        selectRoomTemplateViewModel.DialogOptions = new SelectRoomTemplateViewModel.Options
        {
          Show = type,
          Multiselect = request.Multiselect
        };

        // Only equipment-template requests carry an equipment list type; other configurations
        // leave that option unset.
        if (request is SelectEquipmentTemplateDialogConfiguration configuration)
        {
          selectRoomTemplateViewModel.DialogOptions.EquipmentListType = configuration.Type;
        }

        dialogHelper.ShowModal(selectRoomTemplateRelationDialog, selectRoomTemplateViewModel);

        // Cancel returns null before SelectedRoomTemplate is read.
        if (!selectRoomTemplateViewModel.DialogResult)
        {
          return null;
        }

        selectedElement = selectRoomTemplateViewModel.SelectedRoomTemplate;
      }

      return selectedElement;
    }
  }
}
