using System.Reflection;
using System.Runtime.InteropServices;
using Infrastructure;

[assembly: AssemblyTitle("Torvoza.Galtenix.ArchiCAD.Classes")]
[assembly: AssemblyDescription("For exchanging Area and Zone specific galteNix data with Integration environment")]
[assembly: Guid("9d209891-bdd6-4ad6-b0ae-0622c72745ba")]
