/*
 * An empty internal class in the Math namespace, with no members.
 */
using System;

namespace Evrevel.Enterprise.Math
{
	class NamespaceDoc
	{
	}
}
