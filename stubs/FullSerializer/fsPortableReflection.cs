// Stand-in for FullSerializer's fsPortableReflection (the library's core is not in the project):
// the members a type declares itself, static and instance, public and not.
using System;
using System.Reflection;

namespace FullSerializer.Internal {
    public static class fsPortableReflection {
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static
            | BindingFlags.Public | BindingFlags.NonPublic;

        public static FieldInfo[] GetDeclaredFields(Type type) { return type.GetFields(Declared); }
        public static MethodInfo[] GetDeclaredMethods(Type type) { return type.GetMethods(Declared); }
    }
}
