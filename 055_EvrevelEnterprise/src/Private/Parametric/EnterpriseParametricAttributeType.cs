/*
 * Internal codes for parametric attribute value types, numbered 0 to 55, with None = 0 as the enum
 * default.
 */
namespace Evrevel.Enterprise.Private.Parametric
{
	internal enum EnterpriseParametricAttributeType
	{
		None = 0,
		Float = 1,
		Double = 2,
		Byte = 3,
		UByte = 4,
		Short = 5,
		UShort = 6,
		Int = 7,
		UInt = 8,
		Int64 = 9,
		UInt64 = 10,
		Bool = 11,
		FloatVector = 12,
		DoubleVector = 13,
		FloatVector2D = 14,
		DoubleVector2D = 15,
		FloatQuaternion = 16,
		DoubleQuaternion = 17,
		FloatMatrix = 18,
		DoubleMatrix = 19,
		FloatColor = 20,
		FloatColor4 = 21,
		DoubleColor = 22,
		ParametricObject = 23,
		Mapper = 24,
		/// <summary>
		/// Each scalar member n from 1 to 24 has its table form at n + 24, for example Int 7 and
		/// IntTable 31; String, FloatRotation and DoubleRotation (49 to 51) pair with tables 54, 52
		/// and 53.
		/// </summary>
		FloatTable = 25,
		DoubleTable = 26,
		ByteTable = 27,
		UByteTable = 28,
		ShortTable = 29,
		UShortTable = 30,
		IntTable = 31,
		UIntTable = 32,
		Int64Table = 33,
		UInt64Table = 34,
		BoolTable = 35,
		FloatVectorTable = 36,
		DoubleVectorTable = 37,
		FloatVector2DTable = 38,
		DoubleVector2DTable = 39,
		FloatQuaternionTable = 40,
		DoubleQuaternionTable = 41,
		FloatMatrixTable = 42,
		DoubleMatrixTable = 43,
		FloatColorTable = 44,
		FloatColor4Table = 45,
		DoubleColorTable = 46,
		ParametricObjectTable = 47,
		MapperTable = 48,
		String = 49,
		FloatRotation = 50,
		DoubleRotation = 51,
		FloatRotationTable = 52,
		DoubleRotationTable = 53,
		StringTable = 54,
		/// <summary>
		/// FloatVector4D sits at 55, after the table kinds, with no table counterpart listed.
		/// </summary>
		FloatVector4D = 55
	}
}
