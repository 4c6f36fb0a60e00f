/*
 * Shows a picker for several room templates and, once the user confirms a selection, copies
 * equipment into them by calling methods on an arbitrary object through reflection. Show looks up
 * the method named by SelectRoomsCallback, plus CanCopyItemsToRooms and ContainsOccurrences, on
 * CallbackDataContext. It checks the callback's signature and then opens the dialog for the
 * current equipment list type. After a selection, it asks for confirmation when the targets
 * already hold occurrences, asks the data context whether copying is allowed, and only then passes
 * the selected templates to the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Domain;
using Frontend.WPF.Dialogs.ViewFirst;
using Frontend.WPF.Framework.Values;
using Torvoza.Galtenix.Language;

namespace SYVARO.Finishes.Copy
{
    public class SelectMultipleRoomTemplates : System.Windows.FrameworkElement, IDialog
    {
        /// <summary>
        /// Object whose public methods are found by name and invoked; Show calls GetType on it, so
        /// it must be set before Show runs.
        /// </summary>
        public static DependencyProperty<SelectMultipleRoomTemplates, object> CallbackDataContextProperty =
            DependencyProperty<SelectMultipleRoomTemplates, object>.Register(s => s.CallbackDataContext);

        public object CallbackDataContext
        {
            get { return (object)CallbackDataContextProperty.GetValue(this); }
            set { CallbackDataContextProperty.SetValue(this, value); }
        }

        /// <summary>
        /// Name of the public method on CallbackDataContext that receives the selected templates;
        /// it must take exactly one parameter of type IEnumerable&lt;AbstractRoom&gt;.
        /// </summary>
        public static DependencyProperty<SelectMultipleRoomTemplates, string> SelectRoomsCallbackProperty =
            DependencyProperty<SelectMultipleRoomTemplates, string>.Register(s => s.SelectRoomsCallback);

        public string SelectRoomsCallback
        {
            get { return (string)SelectRoomsCallbackProperty.GetValue(this); }
            set { SelectRoomsCallbackProperty.SetValue(this, value); }
        }

        /// <summary>
        /// Its Id scopes the selection dialog and is passed as the second argument to
        /// ContainsOccurrences.
        /// </summary>
        public static DependencyProperty<SelectMultipleRoomTemplates, EquipmentListType> EquipmentListTypeProperty =
            DependencyProperty<SelectMultipleRoomTemplates, EquipmentListType>.Register(s => s.EquipmentListType);

        public EquipmentListType EquipmentListType
        {
            get { return (EquipmentListType)EquipmentListTypeProperty.GetValue(this); }
            set { EquipmentListTypeProperty.SetValue(this, value); }
        }

        public void Show()
        {
            var callbackMethod = CallbackDataContext.GetType().GetMethod(SelectRoomsCallback);
            var canCopyItemsMethod = CallbackDataContext.GetType().GetMethod("CanCopyItemsToRooms");
            // Picks the ContainsOccurrences overload taking an IEnumerable<RoomTemplate> and an
            // int, so an overload with other parameter types is not matched.
            var containsOccurrencesMethod = CallbackDataContext.GetType().GetMethod("ContainsOccurrences", new[] { typeof(IEnumerable<RoomTemplate>), typeof(int) });

            // The order matters: the count check needs a non-null method, and the type check reads
            // parameter index 0, which exists only once the count is known to be one.
            ThrowIfSelectRoomsCallbackMethodIsMissing(callbackMethod);
            ThrowIfNotOneParameterInCallback(callbackMethod);
            ThrowIfParameterIsWrongType(callbackMethod);

            var selectDialogService = new SelectMultipleRoomTemplatesDialogService();

            // The action runs after the user confirms the dialog, and rooms is the selected
            // template sequence.
            selectDialogService.ShowDialog(EquipmentListType.Id, rooms =>
            {
                var occurrencesParameters = new object[] { rooms, EquipmentListType.Id };
                var containsOccurrences = containsOccurrencesMethod.Invoke(CallbackDataContext, occurrencesParameters);
                // Because && short-circuits, the Yes/No question appears only when
                // ContainsOccurrences returned true; No ends the copy, while false or a non-bool
                // result continues without asking.
                if (containsOccurrences is bool && (bool)containsOccurrences && System.Windows.MessageBox.Show(
                    Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY_TO_NON_EMPTY_STANDARD_ROOMS"),
                    Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY_EQUIPMENT_FROM_TEMPLATE"),
                    System.Windows.MessageBoxButton.YesNo)
                    == System.Windows.MessageBoxResult.No)
                    return;


                // If CanCopyItemsToRooms declares its second parameter as out or ref, reflection
                // copies the assigned value back into this array, so index 1 then holds the text
                // shown in the warning below.
                var canCopyItemsParameters = new object[] { rooms, null };
                object canCopyItemsToRooms = canCopyItemsMethod.Invoke(CallbackDataContext, canCopyItemsParameters);
                // Only an explicit false blocks the copy; any other return value lets it go on to
                // the callback.
                if (canCopyItemsToRooms is bool && ((bool)canCopyItemsToRooms == false))
                {
                    System.Windows.MessageBox.Show(
                        (string)canCopyItemsParameters[1],
                        string.Empty,
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Exclamation);
                    return;
                }

                callbackMethod.Invoke(CallbackDataContext, new[] { rooms });
            });
        }

        private void ThrowIfParameterIsWrongType(MethodInfo method)
        {
            // Compares types exactly, so a parameter declared with a more specific type, such as a
            // List of rooms, is rejected.
            if (method.GetParameters()[0].ParameterType != typeof(IEnumerable<AbstractRoom>))
            {
                throw new ArgumentException(string.Format("Argument for {0} on {1} must be of type {2}", SelectRoomsCallback, DataContext.GetType().AssemblyQualifiedName, typeof(IEnumerable<AbstractRoom>).Name));
            }
        }

        private void ThrowIfNotOneParameterInCallback(MethodInfo method)
        {
            if (method.GetParameters().Length != 1)
            {
                throw new ArgumentException(string.Format("Method {0} on {1} must take a parameter for the selected room templates ({2})", SelectRoomsCallback, DataContext.GetType().AssemblyQualifiedName, typeof(IEnumerable<AbstractRoom>).Name));
            }
        }

        private void ThrowIfSelectRoomsCallbackMethodIsMissing(MethodInfo method)
        {
            // GetMethod returns null when the data context's type has no public method with that
            // name.
            if (method == null)
            {
                throw new ArgumentException(string.Format("Method '{0}' is missing from '{1}'", SelectRoomsCallback, DataContext.GetType().AssemblyQualifiedName));
            }
        }
    }
}
