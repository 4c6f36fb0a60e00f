using System;

namespace Torvoza.Galtenix
{
    /// <summary>
    /// Functions for diff, match and patch.
    /// Computes the difference between two texts to create a patch.
    /// Applies the patch onto another text, allowing for errors.
    /// </summary>
    public class Diff
    {
        /// <summary>
        /// One of: INSERT, DELETE or EQUAL.
        /// </summary>
        public Operation operation;
        /// <summary>
        /// The text associated with this diff operation.
        /// </summary>
        public string text;
        /// <summary>
        /// Constructor.  Initializes the diff with the provided values.
        /// </summary>
        /// <param name="operation">One of INSERT, DELETE or EQUAL.</param>
        /// <param name="text">The text being applied.</param>
        public Diff(Operation operation, string text)
        {
            // Construct a diff with the specified operation and text.
            this.operation = operation;
            this.text = text;
        }
        /// <summary>
        /// Display a human-readable version of this Diff.
        /// </summary>
        /// <returns>text version.</returns>
        public override string ToString()
        {
            // Newlines are shown as pilcrows so the output stays on one line.
            string prettyText = this.text.Replace('\n', '¶');
            return "Diff(" + this.operation.ToString() + ",\"" + prettyText + "\")";
        }
        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }
            // If parameter cannot be cast to Diff return false.
            Diff p = obj as Diff;
            // Casting to object compares the reference, so any overloaded == on Diff is not used.
            if ((System.Object)p == null)
            {
                return false;
            }
            // Two diffs are equal when both operation and text match; a null text equals only
            // another null text.
            return (p.operation == this.operation) && (p.text == this.text);
        }
        public bool Equals(Diff obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }
            // Return true if the fields match:
            return (obj.operation == this.operation) && (obj.text == this.text);
        }
        /// <summary>
        /// Must agree with Equals by combining the same two fields; throws when text is null.
        /// </summary>
        public override int GetHashCode()
        {
            return text.GetHashCode() ^ operation.GetHashCode();
        }
    };
}
