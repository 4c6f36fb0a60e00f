/*
 * Declares selection dialogs for classifications, articles, products, files and tender groups.
 * Each method returns void and hands the chosen items to its callback. Most of them take optional
 * limit and default-selection arguments that default to null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Infrastructure.ORM.Attribute;

namespace Desktop.Common
{
    public interface ILegacyDialog
    {
        void FileClassificationMultiple(
            Window owner,
            Action<IList<FileClassification>> callback,
            List<FileClassification> limitTo = null,
            IEnumerable<FileClassification> defaultSelection = null);

        /// <summary>
        /// canOkCallback gets the current list of articles and returns a bool. The permission level
        /// and the two optional limit lists are passed in with the call.
        /// </summary>
        void ArticleMultipleWithPermission(
            Window owner,
            Action<IList<Domain.Article>> callback,
            Func<IList<Domain.Article>, bool> canOkCallback,
            PermissionLevel minimumPermission,
            List<Domain.Article> limitTo = null,
            IEnumerable<string> limitToResponsibilities = null,
            IList<Domain.Article> defaultSelection = null);

        void ProductMultipleWithPermission(
            Window owner,
            Action<IList<Product>> callback,
            Func<IList<Product>, bool> canOkCallback,
            PermissionLevel minimumPermission,
            IList<Product> defaultSelection = null);

        /// <summary>
        /// Generic over the file type, which must derive from File and have a parameterless
        /// constructor. The caller supplies the delegates for the leaves of a classification, for
        /// searching with a sort and an attribute list, and for reloading, plus the column builder
        /// factory.
        /// </summary>
        void FileMultiple<TFile>(
            string title,
            Action<IList<TFile>> callback,
            Func<FileClassification, IList<TFile>> leavesFunc,
            Func<string, SortDescriptionCollection, ICollection<AttributeDefinition>, IList<TFile>> searchFilter,
            DbSelectAttributeDefinition filesCountAttribute,
            Action<IList<TFile>, ICollection<AttributeDefinition>> reloadAction,
            IInjectionFactory<IColumnBuilder<TFile>> columnBuilderFactory,
            bool fade)
            where TFile : File, new();

        /// <summary>
        /// permissionLevel defaults to Read when it is omitted.
        /// </summary>
        void ClassificationSingle(ClassificationType classificationType, Action<ClassificationEntry> callback, PermissionLevel permissionLevel = PermissionLevel.Read);

        void SelectSingleArticleWithSubArticles(Action<Domain.Article> callback);

        void SelectTenderGroupEntry(
            Action<Domain.TenderGroup> callback);
    }
}
