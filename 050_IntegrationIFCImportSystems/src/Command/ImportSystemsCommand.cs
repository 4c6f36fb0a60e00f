/*
 * Runs the import of every included, classified system inside one database transaction, with a
 * progress dialog. A fresh MidafenImportLogger collects the errors, warnings and counts. If no
 * errors were logged, the transaction is committed, a summary is shown, the added article levels
 * or articles are announced through the mediator, and the window closes. Otherwise everything is
 * rolled back and the window stays open. An exception rolls back and is rethrown later on the
 * dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Domain;
using Frontend.Controls.WPF.Progress;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;

using Integration.IFCImport.Systems.Model;
using Integration.IFCImport.Systems.ViewModel;



using System.Windows.Threading;
using Torvoza.Galtenix.Classes;
using IProject = Domain.IProject;
using Infrastructure.Extensions;

namespace Integration.IFCImport.Systems.Command
{
    using Article = Domain.Article;
    using ArticleLevel = Domain.ArticleLevel;
    using ProgressDialog = Frontend.Controls.WPF.Progress.ProgressDialog;

    class ImportSystemsCommand : CommandBase
    {
        /// <summary>
        /// Systems shown in the dialog. Only those with IsIncluded set and a classification are
        /// imported.
        /// </summary>
        private IEnumerable<SystemViewModel> systems;
        private Project project;
        private readonly IImportSystemPersister systemPersister;
        private readonly IImportComponentPersister componentPersister;
        private readonly Mediator mediator;
        private readonly Func<object, bool> canExecuteFunc;
        private readonly MidafenImportViewModel importVM;

        public ImportSystemsCommand(
            MidafenImportViewModel importVM,
            IEnumerable<SystemViewModel> systems,
            IProject project,
            IImportSystemPersister systemPersister,
            IImportComponentPersister componentPersister,
            Mediator mediator,
            Func<object, bool> canExecuteFunc)
        {
            this.importVM = importVM;
            this.systems = systems;
            this.project = (Project)project;
            this.systemPersister = systemPersister;
            this.componentPersister = componentPersister;
            this.mediator = mediator;
            this.canExecuteFunc = canExecuteFunc;
        }



        public event EventHandler CanExecuteChanged
        {
            add
            {
                // always true
            }
            remove
            {
                // always true
            }
        }

        /// <summary>
        /// Availability is delegated entirely to the function supplied by the caller.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            return canExecuteFunc(parameter);
        }

        public override void Execute(object parameter)
        {
            // A new logger on each run keeps counts and errors from an earlier attempt out of this
            // result.
            Logger = new MidafenImportLogger();

            // The transaction is opened before any system is imported, so all systems are
            // committed or rolled back together.
            project.Connection.BeginTransaction();
            // This is a deferred LINQ query. It is re-evaluated for Count, the import loop and the
            // status loop below, so it reflects the systems' flags at each of those moments.
            var toImport = systems.Where(s => s.IsIncluded && s.Classification != null);
            bool importResult;
            try
            {
                ProgressDialog.Execute("Importing", () =>
                {
                    ProgressDialog.Current.StartProgress(toImport.Count());

                    foreach (var system in toImport)
                    {
                        ProgressDialog.Current.Step(system.Name);
                        // A failing system is logged and the loop moves on. Success is decided
                        // once, from the logger's error count.
                        if (!system.Import(Logger, systemPersister, componentPersister))
                        {
                            Logger.LogErr(string.Format(Languages.Language.GetLang("LANG_IMPORT_OF_SYSTEM_FAILED"), system.Name));
                        }
                    }
                }
                    , new ProgressDialogSettings(true, false, false)
                );

                // Any error logged during the run, whether here or inside system.Import, fails the
                // whole import.
                importResult = (Logger.NoErrors == 0);
            }
            catch (Exception ex)
            {
                // The transaction is rolled back before the exception is wrapped. Queuing the
                // throw on the current dispatcher makes it surface after this method returns;
                // system statuses stay unchanged and the window stays open.
                project.Connection.Rollback();
                var exeptionWrapper = new ApplicationException("Fatal error importing from IFC to MIDAFEN", ex);
                System.Action a = () => { throw exeptionWrapper; };
                Dispatcher.CurrentDispatcher.BeginInvoke(a);
                return;
            }
            // Every imported system gets the same overall result, even ones that imported without
            // errors themselves.
            foreach (var system in toImport)
            {
                system.SetImportStatus(importResult);
            }

            if (!importResult)
            {
                project.Connection.Rollback();
                MessageBox.Show(Logger.GetWarningMessage(Languages.Language.GetLang("LANG_IMPORT_FAILED")));
                // do not close window
            }
            else
            {
                project.Connection.Commit();
                string suffix = string.Format(Languages.Language.GetLang("LANG_MIDAFEN_SYSTEM_IMPORT_SUMMARY"), Logger.NoSystemsImported,
                                              Logger.NoComponentsImported, Logger.NoComponentsUpdated);

                string s = Languages.Language.GetLang("LANG_ARTICLES_WERE_IMPORTED");
                // The localized text may use a "%1" placeholder, which is turned into "{0}" and
                // filled with the added-article count. Text without it is appended unchanged.
                if (s.Contains("%1"))
                {
                    s = string.Format(s.Replace("%1", "{0}"), Logger.AddedArticles.Count);
                }
                suffix += Environment.NewLine + s;

                // When there are warnings, the summary is placed ahead of the warning list and
                // separated by a blank line.
                MessageBox.Show(Logger.NoWarnings > 0 ? Logger.GetWarningMessage("{0}\n\n".FormatWith(suffix)) : suffix);

                // Only one mediator event fires. Added article levels take precedence, and the
                // article event is raised only when no levels were added.
                if (Logger.AddedArticleLevels.Any())
                {
                    mediator.For<ArticleLevel>().Add.FireAfter(Logger.AddedArticleLevels);
                }
                else
                {
                    mediator.For<Article>().Add.FireAfter(Logger.AddedArticles);
                }
                importVM.CloseWindow();
            }
        }

        private MidafenImportLogger Logger { get; set; }
    }
}
