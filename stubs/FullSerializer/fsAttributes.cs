// Stand-in for FullSerializer's attributes and fsConfig (the library's core is not in the project):
// how a type's members are chosen for member-wise serialization, and the enum setting.
using System;

namespace FullSerializer {
    public enum fsMemberSerialization {
        /// <summary>Only members marked [SerializeField] or [fsProperty].</summary>
        OptIn,
        /// <summary>Every field and auto-property except [NonSerialized] and [fsIgnore] ones.</summary>
        OptOut,
        /// <summary>Public fields and auto-properties, plus members marked [SerializeField] or [fsProperty].</summary>
        Default
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
    public sealed class fsObjectAttribute : Attribute {
        public fsMemberSerialization MemberSerialization = fsMemberSerialization.Default;
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class fsPropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class fsIgnoreAttribute : Attribute { }

    public static class fsConfig {
        /// <summary>Enums are written as their integer values when true, as their names otherwise.</summary>
        public static bool SerializeEnumsAsInteger;
    }
}
