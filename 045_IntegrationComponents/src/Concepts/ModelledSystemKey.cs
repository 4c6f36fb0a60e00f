/*
 * System key that also carries a discipline. The discipline is set once at construction and plays
 * no part in this class's Equals or GetHashCode, which defer to SystemKey.
 */
namespace Integration.Components.Concepts
{
    public class ModelledSystemKey : SystemKey
    {
        /// <summary>
        /// Empty is a property, so each read yields a new instance with a null value and
        /// Discipline.Unknown.
        /// </summary>
        public static ModelledSystemKey Empty
        { get { return new ModelledSystemKey(null, Discipline.Unknown); } }

        public ModelledSystemKey(object value, Discipline discipline) : base(value)
        {
            this.Discipline = discipline;
        }

        public Discipline Discipline { get; private set; }

        public override bool Equals(object other)
        {
            return other is SystemKey && Equals((SystemKey) other);
        }
        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }
}
