// Stand-in for the TaskDialogInterop library (Windows task dialogs over WPF), which can't be had here.
// Plain stand-in: no dialog can be shown, so Show answers as a dialog the user closed without choosing
// (Cancel, no button). Only the members the code calls.
using System;
using System.Windows;

namespace TaskDialogInterop
{
    public enum VistaTaskDialogIcon { None, Information, Warning, Error, Shield }

    [Flags]
    public enum TaskDialogCommonButtons { None = 0, OK = 1, Yes = 2, No = 4, Cancel = 8, Retry = 16, Close = 32, YesNo = Yes | No, YesNoCancel = Yes | No | Cancel, OKCancel = OK | Cancel }

    public enum TaskDialogSimpleResult { None, Ok, Yes, No, Cancel, Retry, Close, Command, Custom }

    public struct TaskDialogOptions
    {
        public Window Owner;
        public IntPtr OwnerHandle;
        public string Title;
        public string MainInstruction;
        public string Content;
        public string ExpandedInfo;
        public string[] CommandButtons;
        public string[] CustomButtons;
        public TaskDialogCommonButtons CommonButtons;
        public VistaTaskDialogIcon MainIcon;
        public int? DefaultButtonIndex;
        public string VerificationText;
    }

    public class TaskDialogResult
    {
        internal TaskDialogResult(TaskDialogSimpleResult result, bool? verificationChecked, int? commandButtonResult, int? customButtonResult)
        {
            Result = result;
            VerificationChecked = verificationChecked;
            CommandButtonResult = commandButtonResult;
            CustomButtonResult = customButtonResult;
        }

        public TaskDialogSimpleResult Result { get; }
        public bool? VerificationChecked { get; }
        public int? CommandButtonResult { get; }
        public int? CustomButtonResult { get; }
    }

    public static class TaskDialog
    {
        public static TaskDialogResult Show(TaskDialogOptions options)
        {
            return new TaskDialogResult(TaskDialogSimpleResult.Cancel, null, null, null);
        }
    }
}
