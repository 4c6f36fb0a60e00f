/*
 * Provides a non-visual element, declared in XAML, whose Show lets the user pick a room template
 * and then passes the choice to the method named by SelectRoomCallback on CallbackDataContext,
 * using reflection. The four dependency properties hold the target object, the callback name, the
 * list type and the receiving room, and Show reads all of them. The target object must also
 * provide CanCopyItemsFromRoom and ContainsOccurrences(int, int). These two methods gate whether
 * the callback runs.
 */
using System;
using System.Windows;
using System.Reflection;
using Domain;
using Frontend.WPF.Dialogs.ViewFirst;
using Frontend.WPF.Framework.Values;
using Torvoza.Galtenix;
using Language = Torvoza.Galtenix.Language;

namespace SYVARO.Finishes.Copy
{
    public class SelectSingleRoomTemplate : FrameworkElement, Frontend.WPF.Dialogs.ViewFirst.IDialog
    {
        public static DependencyProperty<SelectSingleRoomTemplate, object> CallbackDataContextProperty = DependencyProperty<SelectSingleRoomTemplate, object>.Register(s => s.CallbackDataContext);
        public static DependencyProperty<SelectSingleRoomTemplate, string> SelectRoomCallbackProperty = DependencyProperty<SelectSingleRoomTemplate, string>.Register(s => s.SelectRoomCallback);
        public static DependencyProperty<SelectSingleRoomTemplate, EquipmentListType> EquipmentListTypeProperty = DependencyProperty<SelectSingleRoomTemplate, EquipmentListType>.Register(s => s.EquipmentListType);
        public static DependencyProperty<SelectSingleRoomTemplate, AbstractRoom> ToRoomProperty = DependencyProperty<SelectSingleRoomTemplate, AbstractRoom>.Register(s => s.ToRoom);

        public object CallbackDataContext
        {
            get { return CallbackDataContextProperty.GetValue(this); }
            set { CallbackDataContextProperty.SetValue(this, value); }
        }

        public string SelectRoomCallback
        {
            get { return SelectRoomCallbackProperty.GetValue(this); }
            set { SelectRoomCallbackProperty.SetValue(this, value); }
        }

        public EquipmentListType EquipmentListType
        {
            get { return EquipmentListTypeProperty.GetValue(this); }
            set { EquipmentListTypeProperty.SetValue(this, value); }
        }

        public AbstractRoom ToRoom
        {
            get { return ToRoomProperty.GetValue(this); }
            set { ToRoomProperty.SetValue(this, value); }
        }

        public void Show()
        {
            // The methods are resolved by name on the runtime type of CallbackDataContext, so
            // renaming them in the target only breaks when Show runs.
            var callbackMethod = CallbackDataContext.GetType().GetMethod(SelectRoomCallback);
            var canCopyItemsMethod = CallbackDataContext.GetType().GetMethod("CanCopyItemsFromRoom");
            var containsOccurrencesMethod = CallbackDataContext.GetType().GetMethod("ContainsOccurrences", new Type[] { typeof(int), typeof(int) });

            // Validates the callback in this order: it must exist, take exactly one parameter, and
            // declare that parameter as AbstractRoom. Each failure throws ArgumentException before
            // any dialog opens.
            ThrowIfSelectRoomCallbackMethodIsMissing(callbackMethod);
            ThrowIfNotOneParameterInCallback(callbackMethod);
            ThrowIfParameterIsWrongType(callbackMethod);

            ISelectSingleRoomTemplateDialogService dialogService = new SelectSingleRoomTemplateDialogService();

            dialogService.ShowDialog(EquipmentListType.Id, room =>
            {
                // Runs after a template is confirmed. ContainsOccurrences gets the target room id
                // and the list type id. A true result asks a Yes/No question, and No stops before
                // anything is copied.
                object[] arguments = new object[] { ToRoom.Id, EquipmentListType.Id };

                var containsOccurrences = containsOccurrencesMethod.Invoke(CallbackDataContext, arguments);
                if (containsOccurrences is bool && (bool)containsOccurrences)
                {
                    if (MessageBox.Show(string.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY_TO_NON_EMPTY_STANDARD_ROOM"), this.ToRoom.RoomFunctionNumber), Torvoza.Galtenix.Language.Language.GetLang("LANG_COPY_EQUIPMENT_FROM_TEMPLATE"), MessageBoxButton.YesNo) == MessageBoxResult.No)
                        return;
                }

                // If CanCopyItemsFromRoom's second parameter is out or ref, reflection writes its
                // value back into this array, which is why arguments[1] is read as the message
                // afterwards.
                arguments = new object[] { room, null};
                var canCopyItems = canCopyItemsMethod.Invoke(CallbackDataContext, arguments);
                // Only an explicit false blocks the copy. A non-bool result lets it continue, just
                // as a non-bool from ContainsOccurrences skips the prompt.
                if (canCopyItems is bool && !(bool)canCopyItems)
                {
                    MessageBox.Show((string)arguments[1], string.Empty, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                callbackMethod.Invoke(CallbackDataContext, new object[] { room });
            });
        }
        /// <summary>
        /// Compares types for exact equality, so a callback whose parameter is a base or derived
        /// type of AbstractRoom is rejected.
        /// </summary>
        private void ThrowIfParameterIsWrongType(MethodInfo method)
        {
            if (method.GetParameters()[0].ParameterType != typeof(AbstractRoom))
            {
                throw new ArgumentException(string.Format("Argument for {0} on {1} must be of type {2}",
                this.SelectRoomCallback, this.DataContext.GetType().AssemblyQualifiedName, typeof(AbstractRoom).Name));
            }
        }

        private void ThrowIfNotOneParameterInCallback(MethodInfo method)
        {
            if (method.GetParameters().Length != 1)
            {
                throw new ArgumentException(string.Format("Method {0} on {1} must take a parameter for the selected room template ({2})",
                    this.SelectRoomCallback, this.DataContext.GetType().AssemblyQualifiedName, typeof(AbstractRoom).Name));
            }
        }

        private void ThrowIfSelectRoomCallbackMethodIsMissing(MethodInfo method)
        {
            if (method == null)
            {
                throw new ArgumentException(string.Format("Method '{0}' is missing from '{1}'", this.SelectRoomCallback, this.DataContext.GetType().AssemblyQualifiedName));
            }
        }
    }
}
