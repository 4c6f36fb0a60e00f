/*
 * Dims a dialog's owner window while a modal call runs and restores it afterwards, letting only
 * one dialog at a time control the fade. Show registers the dialog's hash code in the
 * ModalDialogRegistry singleton if no fade is active and fades the owner to 0.75 opacity. It then
 * runs the supplied function, and in a finally block fades the owner back to full opacity only
 * when the same hash still holds the registry. Calls with a null dialog only run the function.
 */
namespace Frontend.WPF.Dialogs
{
    using System;
    using System.Windows;
    using System.Windows.Media.Animation;

    public static class FadeHelper
    {
        private const int NotRelvantValue = -1;

        /// <summary>
        /// A nested dialog shown while another dialog holds the registry neither fades nor restores
        /// the owner, so the owner is restored once, when the first dialog returns.
        /// </summary>
        public static T Show<T>(Func<T> showFunc, Window dialog, Window dialogOwner)
        {
            if (dialog != null)
            {
                //Trick below, to get like this, check https://stackoverflow.com/questions/54972648/modal-dialogs-with-dialogowners-causing-weird-dialog-behavior, and https://stackoverflow.com/questions/10693149/wpf-interaction-difference-when-set-dialog-owner
                var hash = dialog.GetHashCode();
                //Try to take control of _modalRegistry if no one else has
                if (hash != NotRelvantValue && ModalDialogRegistry.Instance.IsCurrentlyModal == false)
                {
                    ModalDialogRegistry.Instance.RegisterFade(hash);

                    if (dialogOwner != null)
                    {
                        //Fade out
                        Fade(dialogOwner.Opacity, 0.75, 0.5, dialogOwner);
                    }
                }
            }

            T result;
            // The finally block frees the registry even when showFunc throws, so one failed dialog
            // does not stop later calls from fading.
            try
            {
                result = showFunc();
            }
            finally
            {
                if (dialog != null)
                {
                    var hash = dialog.GetHashCode();
                    //This dialog has been opened when we started the fade.
                    //Only if the dialog that initially started the fade, we should stop it.
                    if (ModalDialogRegistry.Instance.CanUnfadeParent(hash))
                    {
                        ModalDialogRegistry.Instance.UnregisterFade();

                        //Fade in
                        if (dialogOwner != null)
                        {
                            Fade(dialogOwner.Opacity, 1, 0.2, dialogOwner);
                        }
                    }
                }
            }

            return result;
        }

        private static void Fade(double from, double to, double duration, Window dialogOwner)
        {
            // Begin keeps the animation's final value on the owner after the storyboard ends;
            // starting from the current Opacity lets a restore continue smoothly from a partly
            // finished fade.
            var sb = new Storyboard();
            var anim = new DoubleAnimation
            {
                From = from,
                To = to,
                Duration = new Duration(TimeSpan.FromSeconds(duration))
            };

            sb.Children.Add(anim);
            Storyboard.SetTargetProperty(anim, new PropertyPath(UIElement.OpacityProperty));
            Storyboard.SetTarget(anim, dialogOwner);
            sb.Begin();
        }
    }

    /// <summary>
    /// Process-wide single slot that records which dialog hash started the current fade;
    /// int.MinValue means no fade is active.
    /// </summary>
    internal sealed class ModalDialogRegistry
    {
        private static readonly ModalDialogRegistry RegistryInstance;
        private int hashForDialogWhichSetFade = int.MinValue;

        static ModalDialogRegistry()
        {
            RegistryInstance = new ModalDialogRegistry();
        }

        private ModalDialogRegistry()
        {
        }
        
        public static ModalDialogRegistry Instance => RegistryInstance;
        public bool IsCurrentlyModal => !(hashForDialogWhichSetFade == int.MinValue);

        public void UnregisterFade()
        {
            hashForDialogWhichSetFade = int.MinValue;
        }

        /// <summary>
        /// The first caller wins; later registrations are ignored until UnregisterFade clears the
        /// slot.
        /// </summary>
        public void RegisterFade(int dialogHash)
        {
            //Someone is already controlling the registry
            if (IsCurrentlyModal)
            {
                return;
            }

            hashForDialogWhichSetFade = dialogHash;
        }

        /// <summary>
        /// Only the dialog whose hash started the fade may end it.
        /// </summary>
        public bool CanUnfadeParent(int dialogHash)
        {
            return hashForDialogWhichSetFade == dialogHash;
        }
    }
}
