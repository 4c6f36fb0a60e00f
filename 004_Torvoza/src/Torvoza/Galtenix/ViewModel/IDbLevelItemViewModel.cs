/*
 * View model contract that exposes only a read-only integer Id for a database-level item.
 */
using System.Windows;
using Infrastructure.Syntax;
using Integration.Concepts;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Services;
using Torvoza.Galtenix.Services.Domain;
using Domain.Services;

namespace Torvoza.Galtenix.ViewModel
{
    public interface IDbLevelItemViewModel
    {
        int Id { get; }
    }
}
