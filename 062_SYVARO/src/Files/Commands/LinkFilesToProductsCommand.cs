/*
 * Lets the user pick files in a multi-select dialog and links each picked file to every product
 * that is currently selected. Execute takes the product selection from the scope and builds four
 * callbacks: one lists a classification's files, one searches by name, one reloads, and one saves.
 * These go to Dialogs.FileMultiple. The save callback adds the products to each file's data,
 * persists the file, and then raises the product edit-after event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Notification;
using Domain;
using Domain.Services.Files;
using Infrastructure.FileService;
using Infrastructure.ORM;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.ORM;
using SYVARO.Files.ViewModels.Dialog;
using Attribute = Infrastructure.ORM.Attribute.AttributeDefinition;
using ProjectFile = Domain.ProjectFile;


namespace SYVARO.Files.Commands
{
    public class LinkFilesToProductsCommand : LinkFilesCommand
    {
        private readonly IFileClassificationService classificationService;

        public LinkFilesToProductsCommand(Mediator scope, IFileServicePreferences preferences, IFileClassificationService classificationService) :
            base(scope, preferences)
        {
            this.classificationService = classificationService;
        }

        public override string Title
        {
            get { return Language.GetLang ("LANG_LINK_TO_FILES"); }
        }

        public override bool CanExecute(object parameter)
        {
            var products = Scope.For<Product>().Selection.Get();
            // The command is enabled only when at least one product is selected and each one has
            // an ArticleUserPermission that is not greater than WriteAccess. Any is needed because
            // All returns true for an empty selection.
            return products.Any() && products.All(p => p.ArticleUserPermission <= AccessPermission.WriteAccess);
        }

        public override void Execute(object parameter)
        {
            // ToList fixes the product set when the command executes. The save callback captures
            // this list, not the live selection.
            var products = Scope.For<Product>().Selection.Get().ToList();
            LinkFilesToProducts(products);
        }

        /// <summary>
        /// This is a static check on the current user of ProjectBase.CurrentInstance. It is
        /// separate from the per-product check in CanExecute.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAtLeastWriteEquipmentPermission ((IUserPermission) ProjectBase.CurrentInstance.CurrentUser),
            };
        }

        private void LinkFilesToProducts(IList<Product> products)
        {
            // For a classification, product files and project files are concatenated and then
            // ordered by name as one list. For example, product files B and D with project file A
            // give A, B, D.
            Func<FileClassification, IList<File>> reloadAllFiles = x => (from y in classificationService.GetProductFilesFor(x).ToList().Concat(classificationService.GetProjectFilesFor(x)) orderby y.Name select y).ToList();
            Func<string, SortDescriptionCollection, ICollection<Attribute>, IList<File>> search = (searchTerm, sortDescription, attributesToLoad) =>
            {
                var builderProductFiles = DbItemMapperBuilder.Create<ProductFile>();
                var builderProjectFiles = DbItemMapperBuilder.Create<ProjectFile>();

                // The same name-contains filter on searchTerm runs against the ProductFile and
                // ProjectFile mappers. Both results are cast to File so they can be merged into
                // one list.
                var filesProductFiles = builderProductFiles.Filter(w => w.Where(f => f.Name).Contains(searchTerm)).Get().Cast<File>();
                var filesProjectFiles = builderProjectFiles.Filter(w => w.Where(f => f.Name).Contains(searchTerm)).Get().Cast<File>();

                // The two result sets are merged and sorted by name, so both file kinds are
                // interleaved alphabetically.
                return (from file in filesProductFiles.Concat(filesProjectFiles) orderby file.Name select file).ToList();
            };

            // Both file types the dialog can show are reloaded: project files, then product files.
            Action<IList<File>, ICollection<Attribute>> reload = (files, attributes) =>
            {
                ReloadFilesOfType<ProjectFile>(files);
                ReloadFilesOfType<ProductFile>(files);
            };

            Action<IEnumerable<File>> set = x =>
            {
                foreach (var file in x)
                {
                    // Null entries coming back from the dialog are skipped instead of failing the
                    // loop.
                    if (file is null)
                    {
                        continue;
                    }
                    var data = new FileData(file);
                    foreach (var product in products)
                    {
                        // The Contains check stops a product from being added twice when the file
                        // already links to it, so running the command again adds nothing new.
                        if (!data.Products.Contains(product))
                        {
                            data.Products.Add(product);
                        }
                    }
                    // Each file is persisted on its own through FilePersisterService, with a
                    // NoFileProgress instance passed as the progress argument.
                    new FilePersisterService(file, data, Preferences).Save(new NoFileProgress());
                }

                // The event runs only after every file has been saved. It fires once per product,
                // each time with a one-element array.
                products.ForEach(p => Scope.For<Product>().Edit.After.Fire(new[] { p }));
            };

            // The dialog gets the scope's dialog owner, the callbacks, the product file count
            // attribute, and link: true.
            Dialogs.FileMultiple(Scope.Views.DialogOwner, set, reloadAllFiles, search, classificationService.GetProductFileCountAttribute(), reload, link: true);
        }
    }
}
