/*
 * Stores a 3D vector list and formats it as a brace-delimited text block.
 */
namespace X3DSharp
{
	public class Normal : X3DNormalNode
	{
		private MFVec3f vector = new MFVec3f ();
		public MFVec3f Vector {
			get { return vector; }
			set { vector = value; }
		}

		public override string ToString ()
		{
			// Doubled braces print as literal braces in string.Format output.
			return string.Format ("Normal {{\n\tvector [{0}]\n}}\n", vector.ToString ());
		}
	}
}
