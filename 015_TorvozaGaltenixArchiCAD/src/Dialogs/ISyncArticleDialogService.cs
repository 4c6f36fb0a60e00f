/*
 * Declares an article sync dialog service whose Show returns a pair of strings.
 */
using System;

namespace Torvoza.Galtenix.ArchiCAD.Dialogs
{
    public interface ISyncArticleDialogService
    {
        Tuple<string, string> Show();
    }
}
