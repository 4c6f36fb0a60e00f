using System;
using System.Collections.Generic;
using Desktop.Common.Files;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.Filter;
using PerspectiveMediator = Frontend.Infrastructure.Notification.Mediator;
using FocusChangedEventArgs = Frontend.Infrastructure.Notification.FocusChangedEventArgs;

namespace SYVARO.Toolbar.ViewModels.Perspectives
{
    /// <summary>
    /// The window's panes set their selection and focus on the mediator of the toolbar's
    /// perspective; 062's own commands, rules and the toolbar read the window's scope. This hands
    /// the perspective mediator's selection (of the entity types those read) and focus on to the
    /// scope, from the perspective last connected only (what that perspective holds at the
    /// connection first); what 062's commands put on the scope for those types (selection, focus,
    /// Add/Edit/Delete done) goes back to that perspective, where the panes listen. The bridge
    /// sets either side as the source of the change, so its own handlers on that side are not
    /// called again (no echo). The handlers are held weakly, so the owner keeps this object.
    /// </summary>
    public class PerspectiveScopeBridge
    {
        private readonly Mediator scope;
        private PerspectiveMediator source;

        public PerspectiveScopeBridge(Mediator scope)
        {
            this.scope = scope;
        }

        public void Connect(PerspectiveMediator perspectiveMediator)
        {
            this.source?.RemoveAllHandlersFor(this);
            this.source = perspectiveMediator;

            Forward<Article>(); Forward<SubArticle>(); Forward<ArticleLevel>(); Forward<Occurrence>(); Forward<TemplateOccurrence>();
            Forward<Domain.System>(); Forward<Product>(); Forward<ClassificationType>(); Forward<ClassificationEntry>();
            Forward<FileWithContext>(); Forward<FileClassification>(); Forward<Image>(); Forward<ISearch>(); Forward<Firm>(); Forward<FirmContact>();
            this.source.Focus.Changed += OnFocusChanged;
            this.scope.Focus.RemoveHandlersFor(this);
            this.scope.Focus.Changed += OnScopeFocusChanged;
            SetFocus(this.source.Focus.GetFocusedPaneViewModelType(), this.source.Focus.GetFocusedEntityType());
        }

        private void Forward<T>() where T : class
        {
            var scopeContext = this.scope.For<T>();
            scopeContext.RemoveHandlersFor(this);
            scopeContext.Selection.Changed.After += OnScopeSelectionChanged<T>;
            scopeContext.Add.After += OnScopeAdded<T>;
            scopeContext.Edit.After += OnScopeEdited<T>;
            scopeContext.Delete.After += OnScopeDeleted<T>;
            this.source.For<T>().Selection.Changed.After += OnSelectionChanged<T>;
            OnSelectionChanged<T>(null);
        }

        private void OnSelectionChanged<T>(IList<T> items) where T : class
        {
            this.scope.For<T>().Selection.Set(this.source.For<T>().Selection.Get(), this);
        }

        private void OnScopeSelectionChanged<T>(IList<T> items) where T : class
        {
            this.source.For<T>().Selection.Set(this.scope.For<T>().Selection.Get(), this);
        }

        private void OnScopeAdded<T>(IList<T> items) where T : class => this.source.For<T>().Add.FireAfter(items);

        private void OnScopeEdited<T>(IList<T> items) where T : class => this.source.For<T>().Edit.FireAfter(items);

        private void OnScopeDeleted<T>(IList<T> items) where T : class => this.source.For<T>().Delete.FireAfter(items);

        private void OnScopeFocusChanged(Type entityType, Type paneViewModelType)
        {
            // A cleared scope focus (the window's switch of perspective) is not handed back.
            if (entityType != null)
            {
                this.source.Focus.Set(paneViewModelType, entityType, this);
            }
        }

        private void OnFocusChanged(FocusChangedEventArgs e)
        {
            SetFocus(e.ViewModelType, e.EntityType);
        }

        private void SetFocus(Type paneViewModelType, Type entityType)
        {
            if (paneViewModelType == null && entityType == null)
            {
                this.scope.Focus.Clear();
            }
            else
            {
                this.scope.Focus.Set(paneViewModelType, entityType, this);
            }
        }
    }
}
