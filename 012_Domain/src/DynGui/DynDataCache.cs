/*
 * Base class for a tree of editable layout-definition nodes that tracks whether each node is new,
 * deleted or changed. Setting Label, Position or Template to a different value marks the node
 * changed. HasChanged is also true while IsNew or IsDeleted holds, and each flag has its own reset
 * method. Subclasses supply the children and the child operations; the shared methods here
 * renumber and sort children, paste a copy into a new child, and pick the next free position.
 * Change notifications go through Notify, which reads the property name from a lambda.
 */
using Infrastructure.DynGUI;
using System.Collections.Generic;
using System.Linq.Expressions;
using System;
using System.ComponentModel;
using System.Linq;
using Infrastructure.Extensions;

namespace Domain.DynGui
{
    public abstract class DynDataCache : INotifyPropertyChanged, IDynGuiElement
    {
        private bool isChanged;
        private string label;
        private int position;
        private string template;

        /// <summary>
        /// New instances start with IsNew and IsDeleted both false and isChanged unset, so
        /// HasChanged is false until a property changes.
        /// </summary>
        protected DynDataCache(string label, string template, int position)
        {
            this.label = label;
            this.template = template;
            this.position = position;
            IsNew = false;
            IsDeleted = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual IEnumerable<DynDataCache> Children => Enumerable.Empty<DynDataCache>();

        public bool HasChanged
        {
            get { return IsNew || IsDeleted || isChanged; }
            // Assigning false does nothing. Only ResetHasChanged clears isChanged, and it leaves
            // IsNew and IsDeleted set, so HasChanged can stay true after it.
            protected set
            {
                if (value)
                {
                    isChanged = true;
                }
            }
        }

        public bool IsDeleted { get; private set; }
        public bool IsNew { get; internal set; }

        public string Label
        {
            get { return label; }
            set
            {
                if (label != value)
                {
                    label = value;
                    HasChanged = true;
                }
            }
        }

        public virtual string Name { get { return string.Empty; } set {} }
        public virtual string No => string.Empty;
        public virtual DynDataCache Parent => null;

        public int Position
        {
            get { return position; }
            set
            {
                if (position != value)
                {
                    position = value;
                    HasChanged = true;
                }
            }
        }

        public string Template
        {
            get { return template; }
            set
            {
                if (template != value)
                {
                    template = value;
                    HasChanged = true;
                }
            }
        }

        public abstract void AppendChild(DynDataCache child);

        public abstract DynDataCache CopyCache(int copyIndex, EnableDisableManager manager);

        public abstract void CopyFrom(DynDataCache copyFrom, EnableDisableManager manager);

        public abstract DynDataCache CreateChild();

        public void Delete()
        {
            IsDeleted = true;
        }

        /// <summary>
        /// Children other than childToMove are renumbered from 1 in their current order, and
        /// childToMove takes the slot just before anotherChild. Example: A=1, B=2, C=3, moving C
        /// before B gives A=1, C=2, B=3.
        /// </summary>
        public void MoveChildBefore(DynDataCache childToMove, DynDataCache anotherChild)
        {
            var childrenList = Children.AsList();
            var pos = 1;
            foreach (var child in childrenList.Where(child => child != childToMove))
            {
                if (child == anotherChild)
                {
                    childToMove.Position = pos;
                    anotherChild.Position = pos + 1;
                    pos += 2;
                }
                else
                {
                    child.Position = pos;
                    pos++;
                }
            }

            // A null anotherChild means move to the end, so childToMove gets the first number
            // after all the others.
            if (anotherChild == null)
            {
                childToMove.Position = pos;
            }

            SortChildren();
        }

        public abstract void PrintContent();

        /// <summary>
        /// The type check can only run after CreateChild has made a child. If the type differs from
        /// copyFrom, that child is marked deleted, removed, and null is returned. Null is also
        /// returned when CreateChild gives null.
        /// </summary>
        public DynDataCache PasteCache(DynDataCache copyFrom, EnableDisableManager manager)
        {
            var x = CreateChild();
            if (x == null)
            {
                return null;
            }

            if (x.GetType() != copyFrom.GetType())
            {
                x.Delete();
                RemoveChild(x);
                return null;
            }

            x.CopyFrom(copyFrom, manager);
            return x;
        }

        public abstract void RemoveChild(DynDataCache child);

        public void ResetHasChanged() {
            isChanged = false;
        }

        public void ResetIsDeleted() {
            IsDeleted = false;
        }

        public void ResetIsNew() {
            IsNew = false;
        }

        public abstract void SetNewParent(DynDataCache newParent, EnableDisableManager manager);

        public abstract void SortChildren();

        /// <summary>
        /// The result is one past the highest child position. Empty children and a highest position
        /// of 0 both give 1, and a highest of 4 gives 5.
        /// </summary>
        protected int GetNextAvailablePosition()
        {
            var maxPosition = GetChildrenMaxPosition();
            if (maxPosition != 0)
            {
                return maxPosition + 1;
            }

            return 1;
        }

        /// <summary>
        /// The lambda body must read a member straight off a captured constant, as () =&gt; Label
        /// does inside an instance. The constant's value is used as the event sender.
        /// </summary>
        protected void Notify<T>(Expression<Func<T>> expr)
        {
            if (PropertyChanged == null) {
                return;
            }

            if (!(expr.Body is MemberExpression body)) {
                return;
            }
            var x = ((ConstantExpression) body.Expression).Value;
            PropertyChanged(x, new PropertyChangedEventArgs(body.Member.Name));
        }

        /// <summary>
        /// Returns 0 for no children, so Max is never called on an empty sequence.
        /// </summary>
        private int GetChildrenMaxPosition() {
            var children = Children.AsList();
            if (children.Count == 0)
            {
                return 0;
            }

            return children.Max<DynDataCache>(c => c.Position);
        }
    }
}
