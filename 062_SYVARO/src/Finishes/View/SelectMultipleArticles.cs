/*
 * Dialog element that opens the add-occurrence dialog for a category and hands the chosen articles
 * back to a method on another object, named as a string. Show finds AddArticlesCallback on the
 * runtime type of CallbackDataContext by reflection. It checks that the method exists, takes two
 * parameters and takes IEnumerable<Article> first. Then it builds the dialog service and passes a
 * callback that calls the method with the result and Category. CallbackDataContext and
 * AddArticlesCallback must be set before Show, because GetType and GetMethod read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using Desktop.Common.Notification;
using Domain;
using Frontend.WPF.Dialogs.ViewFirst;
using Frontend.WPF.Framework.Interaction;
using Frontend.WPF.Framework.Values;
using Torvoza.Galtenix.Library;
using Torvoza.Wpf;
using SYVARO.Articles.Dialogs.AddItem;
using SYVARO.Finishes.Searching;

namespace SYVARO.Finishes.View
{
    public class SelectMultipleArticles : FrameworkElement, IDialog
    {
        public static DependencyProperty<SelectMultipleArticles, object> CallbackDataContextProperty =
            DependencyProperty<SelectMultipleArticles, object>.Register(s => s.CallbackDataContext);

        public static DependencyProperty<SelectMultipleArticles, string> AddArticlesCallbackProperty =
            DependencyProperty<SelectMultipleArticles, string>.Register(s => s.AddArticlesCallback);

        public static DependencyProperty<SelectMultipleArticles, EquipmentListCategory> CategoryProperty =
            DependencyProperty<SelectMultipleArticles, EquipmentListCategory>.Register(s => s.Category);

        public object CallbackDataContext
        {
            get { return CallbackDataContextProperty.GetValue(this); }
            set { CallbackDataContextProperty.SetValue(this, value); }
        }

        public string AddArticlesCallback
        {
            get { return AddArticlesCallbackProperty.GetValue(this); }
            set { AddArticlesCallbackProperty.SetValue(this, value); }
        }

        public EquipmentListCategory Category
        {
            get { return CategoryProperty.GetValue(this); }
            set { CategoryProperty.SetValue(this, value); }
        }
        

        public void Show()
        {
            // GetMethod(string) finds only public methods and throws AmbiguousMatchException if
            // the name is overloaded.
            var invokable = CallbackDataContext.GetType().GetMethod(AddArticlesCallback);
            // The checks run in this order because the later ones read invokable, which the first
            // makes sure is not null, and the type check indexes parameter 0.
            ThrowIfAddArticlesCallbackMethodIsMissing(invokable);
            ThrowIfNotTwoParametersInCallback(invokable);
            ThrowIfParameterIsWrongType(invokable);

            var sqlExecuter = new SqlExecuter();
            var projectBase = Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance;
            // A new service is built on each Show from the current project and its user, and one
            // SqlExecuter is shared by the parameter factory and the add-item service.
            var service = new FinishesDialogsService(new AddOccurrenceDialogParameterFactory(new AddOccurrenceDialogFilterBuilder(), projectBase.CurrentUser, sqlExecuter, projectBase), new AddItemDialogService(Mediator.Instance, new WpfUtilWrapper(), sqlExecuter, projectBase), projectBase.CurrentUser);
            // The callback passes the dialog result r and Category to match the two-parameter
            // shape checked above; Invoke throws if Category does not fit the second parameter.
            service.ShowAddOccurrenceDialog(Category, r => invokable.Invoke(CallbackDataContext, new object[] { r, Category }));
        }

        private void ThrowIfParameterIsWrongType(MethodInfo invokable)
        {
            // This is exact type equality: a parameter declared as List<Article> or
            // IEnumerable<object> fails it.
            if (invokable.GetParameters()[0].ParameterType != typeof (IEnumerable<Article>))
            {
                throw new ArgumentException(string.Format("Argument for {0} on {1} must be of type {2}",
                    AddArticlesCallback,
                    CallbackDataContext.GetType().AssemblyQualifiedName, typeof (IEnumerable<Article>).Name));
            }
        }

        private void ThrowIfNotTwoParametersInCallback(MethodInfo invokable)
        {
            // Exactly two parameters: the articles, then the category that Show passes.
            if (invokable.GetParameters().Length != 2)
            {
                throw new ArgumentException(string.Format("Method {0} on {1} must take a parameter for the added articles ({2})",
                    AddArticlesCallback,
                    CallbackDataContext.GetType().AssemblyQualifiedName, typeof (IEnumerable<Article>).Name));
            }
        }

        private void ThrowIfAddArticlesCallbackMethodIsMissing(MethodInfo invokable)
        {
            if (invokable == null)
            {
                throw new ArgumentException(string.Format("Method '{0}' is missing from '{1}'", AddArticlesCallback,
                        CallbackDataContext.GetType().AssemblyQualifiedName));
            }
        }
    }
}
