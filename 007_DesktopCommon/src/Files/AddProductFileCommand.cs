/*
 * Lets the user add files to the selected Product entities when every selected product is
 * editable, and re-checks this when the Product selection changes. AddFileToProducts is also
 * called by the occurrence command with the products of the selected occurrences.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services.Files;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Languages;
using Microsoft.Win32;

namespace Desktop.Common.Files
{
    public class AddProductFileCommand : AddFileCommandBase
    {
        private readonly IUserPermission userPermission;

        public AddProductFileCommand(
            Mediator scope,
            IUserPermission userPermission,
            Lazy<IGenericFileService> genericFileService,
            Lazy<IFileService> fileService) :
                base(scope, genericFileService, fileService, FileSelectionMode.Multi)
        {
            this.userPermission = userPermission;
            this.RefreshCanExecuteWhenSelectionChange<Product>();
        }

        public override string Title => Language.GetLang("LANG_ADD_DOCUMENTS");

        /// <summary>
        /// Takes products that callers gather themselves, bypassing the current selection.
        /// </summary>
        internal void AddFileToProducts(IReadOnlyCollection<Product> products)
        {
            AddFilesToSelection(products);
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return this.HaveEditableSelection<Product>(userPermission);
        }

        protected override void ExecuteCore(object parameter)
        {
            AddFileToProducts(Scope.For<Product>().Selection.Get()); //Add file to multiple Product entities
        }

        /// <summary>
        /// A static gate: the user needs at least limited equipment permission, which is a lower
        /// bar than the write equipment permission for articles.
        /// </summary>
        protected override IEnumerable<Desktop.Common.Commands.IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<Commands.IStaticPermissionCheck>
            {
                new HasAtLeastLimitedEquipmentPermission(userPermission)
            };
        }
    }
}
