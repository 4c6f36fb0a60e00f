/*
 * Defines button modes for a dialog and two contracts. A dialog state reports which button pair to
 * show and whether saving or undoing is possible, and reacts to save and undo. Its context offers
 * save, undo, close and the matching checks.
 */
using Domain;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Data;
using SYVARO.Commands;
using SYVARO.Files.Model;

namespace SYVARO.Files.ViewModels
{
    public enum ButtonStates
    {
        UndoSave,
        OkCancel
    }
    public interface IDialogState
    {
        ButtonStates ButtonsToShow { get; }
        bool CanSave { get; }
        bool CanUndo { get; }
        void OnSave();
        void OnUndo();
    }

    public interface IDialogStateContext
    {
        void Save();
        void Undo();
        void Close();
        bool CanSave();
        bool CanUndo();
    }
}
