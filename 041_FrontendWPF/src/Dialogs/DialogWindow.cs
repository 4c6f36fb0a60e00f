/*
 * Base window for the application's dialogs. The private constructor picks an owner according to
 * OwnerType, sets the icon, size bounds and centring, and merges in the application's resource
 * dictionaries so dialog content finds the same styles. When the dialog is shown modally, closing
 * asks the view model whether it may close and copies its DialogResult onto the window. Saved size
 * is keyed on the DataContext's type name: Loaded restores a saved size through
 * RegistrySizePersister and re-centres the window, and Closing writes the current size back. Both
 * steps are skipped when SaveSize is off or there is no DataContext.
 */
namespace Frontend.WPF.Dialogs {
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using Frontend.Infrastructure;
    using Frontend.WPF.View;
    using Frontend.WPF.ViewModel;

    public class DialogWindow : Window {
        /// <summary>
        /// Turns saving and restoring the size on or off; the constructor sets it to true.
        /// </summary>
        public bool SaveSize { get; set; }

        public DialogWindow() : this(null, OwnerType.Auto) {
        }

        public DialogWindow(Window owner) : this(owner, OwnerType.Auto) {
        }

        public DialogWindow(OwnerType ownerType) : this(null, ownerType) {
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the owner and resources are set before
        /// the view model is created.
        /// </summary>
        public DialogWindow(Type dataContextType) : this() {
            if (dataContextType != null) {
                SetDataContext(dataContextType);
            }
        }

        private DialogWindow(Window preferredOwner, OwnerType owner) {
            Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Frontend.Resources.WPF;component/Resources/galtenix.ico"));
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Loaded += DialogWindowLoaded;
            Closing += DialogWindowClosing;

            SaveSize = true;

            //Normal dialogs. Max or min is smth weird
            MinHeight = MinWidth = 100;
            // These bounds match RegistrySizePersister's Min and Max, so any size it restores lies
            // inside what the window accepts.
            MaxHeight = MaxWidth = 32767;

            switch (owner) {
                case OwnerType.Auto:
                    if (preferredOwner != null) {
                        Owner = preferredOwner;
                    }

                    else if (GaltenixClient.Current != null && GaltenixClient.Current.MainWindow == null) {
                        OwnerHelper.SetOwnerFromProcess(this);
                    }
                    else {
                        Owner = GaltenixClient.Current?.MainWindow;
                    }

                    break;

                case OwnerType.CurrentApplication:
                    Owner = GaltenixClient.Current?.MainWindow;
                    break;

                case OwnerType.Interop:
                    OwnerHelper.SetOwnerFromProcess(this);
                    break;
            }

            // CenterOwner has nothing to centre on without an owner; for Interop the WPF Owner
            // stays null, so those dialogs also start at the centre of the screen.
            if (Owner == null) {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            if (GaltenixClient.Current != null) {
                // Merges the application's dictionaries into the window's own Resources, so
                // lookups from the dialog resolve the same way as in the main application.
                foreach (ResourceDictionary dict in GaltenixClient.Current.Resources.MergedDictionaries) {
                    Resources.MergedDictionaries.Add(dict);
                }
            }
        }

        protected void SetDataContext(Type t) {
            DataContext = this.SetCreateViewDataContext(t);
        }

        /// <summary>
        /// Sealed, so subclasses cannot skip the view-model close check by overriding; they can
        /// still handle the Closing event.
        /// </summary>
        protected sealed override void OnClosing(CancelEventArgs e) {
            base.OnClosing(e);

            // IsThreadModal is true while a modal dialog runs on this thread; the view-model check
            // applies only then, and only if nothing cancelled the close first.
            if (!e.Cancel && System.Windows.Interop.ComponentDispatcher.IsThreadModal) {
                var dc = DataContext as IViewModelBase;
                if (dc != null) {
                    if (!dc.CanClose()) {
                        e.Cancel = true;
                    }
                    try {
                        DialogResult = dc.DialogResult;
                    }
                    catch (InvalidOperationException) {
                        // This window was not shown as a dialog; another modal dialog is open.
                    }
                }
            }

            // View-first view models are told of the close whether or not the close was cancelled
            // above.
            var viewfirstViewModelBase = DataContext as ViewFirstDialogViewModelBase;

            if (viewfirstViewModelBase != null) {
                viewfirstViewModelBase.UserClickedX();
            }



        }

        protected string GetTag() {
            // Throws NullReferenceException when DataContext is null; both callers return early in
            // that case.
            Type type = DataContext.GetType();
            string tag = type.Name; //ClassName.

            if (type.GenericTypeArguments != null) {
                // Example: a DataContext of type Foo<Bar, Baz> has the Name Foo`2 and gives the
                // tag Foo`2[Bar][Baz], so each closed generic type keeps its own saved size.
                tag = type.GenericTypeArguments.Aggregate(tag, (current, gentype) => current + "[" + gentype.Name + "]"); //ClassName.[GenericParameterName]
            }

            return tag;
        }

        private void DialogWindowClosing(object sender, CancelEventArgs e) {
            if (DataContext == null || !SaveSize) {
                return;
            }

            var persister = new RegistrySizePersister(this.GetTag());

            persister.Save(this);
        }

        private void DialogWindowLoaded(object sender, RoutedEventArgs e) {
            if (DataContext == null || !SaveSize) {
                return;
            }

            var persister = new RegistrySizePersister(this.GetTag());

            if (persister.HasSize == false) {
                return;
            }

            var initialSize = new Size(Width, Height);
            persister.Load(this);
            var loadedSize = new Size(Width, Height);

            Center(initialSize, loadedSize);
        }

        /// <summary>
        /// Center window since we don't necesarrily know the fixed values we are loading into and therefore WPF does not consider the load when trying to center.
        /// </summary>
        /// <param name="initialSize">Size before load</param>
        /// <param name="loadedSize">Size after load</param>
        private void Center(Size initialSize, Size loadedSize) {
            // Example: a 400x300 window that loads 600x500 moves left by 100 and up by 100, so its
            // centre stays where WPF placed it.
            var widthMidDelta = (initialSize.Width - loadedSize.Width) / 2;
            var heightMidDelta = (initialSize.Height - loadedSize.Height) / 2;

            Left = Left + widthMidDelta;
            Top = Top + heightMidDelta;
        }
    }
}
