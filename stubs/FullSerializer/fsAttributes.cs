// Stand-in for FullSerializer's attributes and fsConfig (the library's core is not in the project):
// how a type's members are chosen for member-wise serialization, and the enum setting.
using System;

namespace FullSerializer {
    public enum fsMemberSerialization {
        /// <summary>Only members marked [SerializeField].</summary>
        OptIn,
        /// <summary>Public fields and auto-properties not marked [NonSerialized], plus [SerializeField] ones.</summary>
        Default
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
    public sealed class fsObjectAttribute : Attribute {
        public fsMemberSerialization MemberSerialization = fsMemberSerialization.Default;
    }

    public static class fsConfig {
        /// <summary>Enums are written as their integer values when true, as their names otherwise.</summary>
        public static bool SerializeEnumsAsInteger;
    }
}
