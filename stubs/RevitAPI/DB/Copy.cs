// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here): copying
// elements between in-memory documents (a shallow copy of each element's parameters).
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB {
    public class DuplicateTypeNamesHandlerArgs {
    }

    public interface IDuplicateTypeNamesHandler {
        DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args);
    }

    public class CopyPasteOptions {
        internal IDuplicateTypeNamesHandler Handler { get; private set; }
        public void SetDuplicateTypeNamesHandler(IDuplicateTypeNamesHandler handler) { Handler = handler; }
    }

    public static class ElementTransformUtils {
        /// <summary>
        /// The transform argument is never used in this stub, and only name, category and
        /// parameters are carried over, whereas Revit places the copies by the transform and copies
        /// their geometry too.
        /// </summary>
        public static ICollection<ElementId> CopyElements(Document source, ICollection<ElementId> ids, Document target, Transform transform, CopyPasteOptions options) {
            if (!target.IsModifiable)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of transaction.");
            var copies = new List<ElementId>();
            foreach (var e in ids.Select(source.GetElement)) {
                var same = target.Elements.FirstOrDefault(x => x.GetType() == e.GetType() && x.Name == e.Name && x is ElementType);
                if (same != null) {
                    if (options?.Handler != null && options.Handler.OnDuplicateTypeNamesFound(new DuplicateTypeNamesHandlerArgs()) == DuplicateTypeAction.Abort)
                        throw new Autodesk.Revit.Exceptions.OperationCanceledException("The copy was aborted.");
                    copies.Add(same.Id);
                    continue;
                }
                var copy = (Element)System.Activator.CreateInstance(e.GetType(), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new object[] { target }, null);
                copy.Name = e.Name;
                copy.Category = e.Category == null ? null : target.Settings.Categories.get_Item((BuiltInCategory)e.Category.Id.IntegerValue);
                foreach (Parameter p in e.Parameters)
                    copy.AddParameter(p.Definition, p.HasValue ? p.Value : null, p.IsReadOnly);
                copies.Add(copy.Id);
            }
            return copies;
        }
    }
}
