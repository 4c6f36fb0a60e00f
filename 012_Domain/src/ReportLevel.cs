/*
 * Report level record that adds a flag marking built-in levels.
 */
using System.Diagnostics.CodeAnalysis;
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class ReportLevel : ReportLevelBase
    {
        public bool BuiltIn { get; set; }
    }
}
