/*
 * Progress dialog contract: StartProgress sets the step count, Execute runs an operation under a
 * label, and Step reports each step with a message.
 */
namespace Frontend.Controls.WPF.Progress {
    using System;

    public interface IProgressDialogService {
        void StartProgress(int numberOfSteps);

        ProgressDialogResult Execute(string label, Action operation, ProgressDialogSettings settings);

        void Step(string message);
    }
}
