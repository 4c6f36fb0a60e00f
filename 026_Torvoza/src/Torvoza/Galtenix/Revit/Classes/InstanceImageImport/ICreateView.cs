/*
 * Creates Revit views for an instance inside a caller-supplied transaction; one delegate runs a
 * body within a transaction and returns its result.
 */
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Revit.Classes;
using System;

namespace Torvoza.Galtenix.Revit.Classes.InstanceImageImport
{
    using View = Autodesk.Revit.DB.View;
    public delegate View CreateViewDelegate(Transaction tx);
    public delegate TResult ExecuteInTransaction<TResult>(Func<Transaction, TResult> body);

    public interface ICreateView
    {
        View CreateView(Transaction tx, FamilyInstance instance, string viewName);
    }
}
