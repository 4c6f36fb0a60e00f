/*
 * Emits new types into one dynamic module shared through a static field. For each public,
 * non-indexed instance property of the source type, it defines a property of the same name and
 * type. The result is either an interface of abstract accessors or a class whose accessors read
 * and write a private field. Each call makes a new type, named with a static counter so names
 * differ, and the lock serialises builds on the shared module and counter.
 */
namespace Frontend.WPF.ViewModel
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Reflection.Emit;
    using global::Infrastructure.Helpers;

    /// <summary>
    /// Builds types at run time that carry the public properties of a given type; in the designer the
    /// view binds to an instance of such a class instead of a view model resolved from the container.
    /// </summary>
    public class Proxying : IProxying
    {
        /// <summary>
        /// With AssemblyBuilderAccess.Run the types exist only in memory and stay loaded for the
        /// life of the AppDomain.
        /// </summary>
        private static readonly ModuleBuilder Module = AppDomain.CurrentDomain
            .DefineDynamicAssembly(new AssemblyName("Frontend.WPF.Proxies"), AssemblyBuilderAccess.Run)
            .DefineDynamicModule("Frontend.WPF.Proxies");

        private static int counter;

        public Type BuildInterfaceWithPropertiesFrom(Type type)
        {
            return Build(type, true);
        }

        public Type BuildClassWithPropertiesFrom(Type type)
        {
            return Build(type, false);
        }

        private static Type Build(Type type, bool asInterface)
        {
            lock (Module)
            {
                var name = "I" + type.Name + "Properties" + (++counter);
                var builder = asInterface
                    ? Module.DefineType(name, TypeAttributes.Public | TypeAttributes.Interface | TypeAttributes.Abstract)
                    : Module.DefineType(name.Substring(1), TypeAttributes.Public | TypeAttributes.Class);
                // SpecialName marks get_ and set_ as property accessors. Interface members must
                // also be abstract, virtual and a new slot.
                var attributes = MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig;
                if (asInterface)
                    attributes |= MethodAttributes.Abstract | MethodAttributes.Virtual | MethodAttributes.NewSlot;

                // A property that hides an inherited one of the same name is taken once.
                var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.GetIndexParameters().Length == 0)
                    .GroupBy(p => p.Name)
                    .Select(g => g.First());
                foreach (var property in properties)
                {
                    var generated = builder.DefineProperty(property.Name, PropertyAttributes.None, property.PropertyType, null);
                    var getter = builder.DefineMethod("get_" + property.Name, attributes, property.PropertyType, Type.EmptyTypes);
                    var setter = builder.DefineMethod("set_" + property.Name, attributes, null, new[] { property.PropertyType });
                    // Interface accessors get no body; each class property gets its own backing
                    // field.
                    if (!asInterface)
                    {
                        // The getter loads this and returns the field; the setter stores its
                        // argument into it and raises no change notification.
                        var field = builder.DefineField("_" + property.Name, property.PropertyType, FieldAttributes.Private);
                        var il = getter.GetILGenerator();
                        il.Emit(OpCodes.Ldarg_0);
                        il.Emit(OpCodes.Ldfld, field);
                        il.Emit(OpCodes.Ret);
                        il = setter.GetILGenerator();
                        il.Emit(OpCodes.Ldarg_0);
                        il.Emit(OpCodes.Ldarg_1);
                        il.Emit(OpCodes.Stfld, field);
                        il.Emit(OpCodes.Ret);
                    }

                    // Every generated property gets both a getter and a setter, even when the
                    // source property is read-only.
                    generated.SetGetMethod(getter);
                    generated.SetSetMethod(setter);
                }

                // CreateType completes the builder, and the type cannot change afterwards.
                return builder.CreateType();
            }
        }
    }
}
