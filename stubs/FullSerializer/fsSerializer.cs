// Stand-in for FullSerializer's fsSerializer (the library's core is not in the project): an object
// graph to fsData and back.
// - A type with a direct converter in fsConverterRegistrar.Converters goes through it; other types
//   member-wise (see Members); strings, primitives, enums and DateTime as JSON values; arrays and
//   ICollection<T> as lists; dictionaries with string keys as objects, other keys as lists of
//   {"Key", "Value"} pairs.
// - Every class instance (strings aside) gets "$id" where it is first written and is written as
//   {"$ref": id} after, so shared and cyclic references come back as one object.
// - "$type" (the full type name) keeps a runtime type that differs from the declared one.
// - A value that needs "$id"/"$type" but is not written as an object (a list, a dictionary, a
//   number) goes under "$content" beside them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace FullSerializer {
    public class fsSerializer {
        const string IdKey = "$id", RefKey = "$ref", TypeKey = "$type", ContentKey = "$content";
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
        static readonly Dictionary<Type, List<KeyValuePair<string, FieldInfo>>> membersByType =
            new Dictionary<Type, List<KeyValuePair<string, FieldInfo>>>();

        Dictionary<Type, fsDirectConverter> converters;
        // State of the outermost call in progress; converters call back in through SerializeMember
        // and DeserializeMember.
        int depth;
        Dictionary<object, string> writtenIds;
        Dictionary<string, object> readObjects;
        Dictionary<string, fsData> idNodes;

        public fsResult TrySerialize(Type storageType, object instance, out fsData data) {
            lock (this) {
                if (depth++ == 0) writtenIds = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
                try {
                    return Write(storageType, instance, out data);
                } finally {
                    depth--;
                }
            }
        }

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result) {
            lock (this) {
                if (depth++ == 0) {
                    readObjects = new Dictionary<string, object>();
                    idNodes = new Dictionary<string, fsData>();
                    IndexIds(data);
                }
                try {
                    return Read(data, storageType, ref result);
                } finally {
                    depth--;
                }
            }
        }

        fsDirectConverter GetConverter(Type type) {
            if (converters == null) {
                converters = new Dictionary<Type, fsDirectConverter>();
                foreach (Type converterType in fsConverterRegistrar.Converters) {
                    var converter = (fsDirectConverter)Activator.CreateInstance(converterType);
                    converter.Serializer = this;
                    converters[converter.ModelType] = converter;
                }
            }
            converters.TryGetValue(type, out fsDirectConverter found);
            return found;
        }

        static bool IsPlain(Type type) {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime);
        }

        static bool IsCollection(Type type) {
            return type.IsArray || type.GetInterface("ICollection`1") != null;
        }

        fsResult Write(Type declared, object value, out fsData data) {
            if (value == null) {
                data = new fsData();
                return fsResult.Success;
            }
            declared = Nullable.GetUnderlyingType(declared) ?? declared;
            Type type = value.GetType();
            bool typed = type != declared;
            if (IsPlain(type) && !typed) {
                data = WritePlain(value);
                return fsResult.Success;
            }
            var dict = new Dictionary<string, fsData>();
            data = new fsData(dict);
            if (!type.IsValueType && type != typeof(string)) {
                if (writtenIds.TryGetValue(value, out string seen)) {
                    dict[RefKey] = new fsData(seen);
                    return fsResult.Success;
                }
                // Every class instance gets an id as soon as it is first written, whether or not
                // it is met again; FullSerializer's own serializer writes "$id" only for objects
                // that some "$ref" points to.
                string id = writtenIds.Count.ToString(Invariant);
                writtenIds[value] = id;
                dict[IdKey] = new fsData(id);
            }
            if (typed) dict[TypeKey] = new fsData(type.FullName);

            fsDirectConverter converter = GetConverter(type);
            if (converter != null) return converter.TrySerialize(value, dict);
            if (IsPlain(type)) {
                dict[ContentKey] = WritePlain(value);
                return fsResult.Success;
            }
            if (IsCollection(type)) {
                fsResult result = WriteCollection(type, value, out fsData content);
                dict[ContentKey] = content;
                return result;
            }
            return WriteMembers(type, value, dict);
        }

        static fsData WritePlain(object value) {
            switch (value) {
                case string s: return new fsData(s);
                case bool b: return new fsData(b);
                case char c: return new fsData(c.ToString());
                case DateTime date: return new fsData(date.ToString("o", Invariant));
                case Enum e:
                    return fsConfig.SerializeEnumsAsInteger ? new fsData(Convert.ToInt64(e, Invariant)) : new fsData(e.ToString());
                // Through its shortest text, so 0.1f is written as 0.1 and reads back the same.
                case float f: return new fsData(double.Parse(f.ToString("R", Invariant), Invariant));
                case double d: return new fsData(d);
                default: return new fsData(Convert.ToInt64(value, Invariant));
            }
        }

        fsResult WriteCollection(Type type, object value, out fsData data) {
            var result = fsResult.Success;
            if (value is IDictionary dictionary) {
                Type[] kv = type.GetInterface("IDictionary`2").GetGenericArguments();
                var byName = new Dictionary<string, fsData>();
                var pairs = new List<fsData>();
                foreach (DictionaryEntry entry in dictionary) {
                    result += Write(kv[1], entry.Value, out fsData item);
                    if (kv[0] == typeof(string)) {
                        byName[(string)entry.Key] = item;
                        continue;
                    }
                    result += Write(kv[0], entry.Key, out fsData key);
                    pairs.Add(new fsData(new Dictionary<string, fsData> { { "Key", key }, { "Value", item } }));
                }
                data = kv[0] == typeof(string) ? new fsData(byName) : new fsData(pairs);
                return result;
            }
            Type element = ElementType(type);
            var items = new List<fsData>();
            foreach (object item in (IEnumerable)value) {
                result += Write(element, item, out fsData written);
                items.Add(written);
            }
            data = new fsData(items);
            return result;
        }

        /// <summary>
        /// No fsISerializationCallbacks hooks or processors run around member-wise writing or
        /// reading in this stub, unlike FullSerializer, which calls them before and after each
        /// object.
        /// </summary>
        fsResult WriteMembers(Type type, object value, Dictionary<string, fsData> dict) {
            var result = fsResult.Success;
            foreach (var member in Members(type)) {
                result += Write(member.Value.FieldType, member.Value.GetValue(value), out fsData written);
                dict[member.Key] = written;
            }
            return result;
        }

        static Type ElementType(Type type) {
            return type.IsArray ? type.GetElementType() : type.GetInterface("ICollection`1").GetGenericArguments()[0];
        }

        /// <summary>
        /// The fields a type is serialized by, with their names, base class fields included; an
        /// auto-property counts as a member under its own name (through its backing field). With
        /// [fsObject(MemberSerialization = OptIn)] only [SerializeField] members, otherwise (no
        /// [fsObject] too) those and the public ones not marked [NonSerialized].
        /// </summary>
        static List<KeyValuePair<string, FieldInfo>> Members(Type type) {
            // Only [SerializeField] and [NonSerialized] steer the choice here; FullSerializer also
            // opts members in with [fsProperty] and leaves them out with [fsIgnore].
            lock (membersByType) {
                if (membersByType.TryGetValue(type, out var members)) return members;
                members = new List<KeyValuePair<string, FieldInfo>>();
                var attribute = type.GetCustomAttribute<fsObjectAttribute>();
                var mode = attribute == null ? fsMemberSerialization.Default : attribute.MemberSerialization;
                const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
                    foreach (FieldInfo field in t.GetFields(Fields)) {
                        string name = field.Name;
                        bool isPublic = field.IsPublic;
                        if (name.StartsWith("<")) {
                            // "<Name>k__BackingField" of an auto-property
                            name = name.Substring(1, name.IndexOf('>') - 1);
                            PropertyInfo property = name.Length == 0 ? null : t.GetProperty(name, Fields);
                            if (property == null) continue;
                            isPublic = property.GetMethod != null && property.GetMethod.IsPublic;
                        }
                        bool optIn = field.IsDefined(typeof(SerializeField));
                        bool take = optIn || (mode == fsMemberSerialization.Default && isPublic && !field.IsDefined(typeof(NonSerializedAttribute)));
                        if (take && !members.Exists(m => m.Key == name)) members.Add(new KeyValuePair<string, FieldInfo>(name, field));
                    }
                }
                membersByType[type] = members;
                return members;
            }
        }

        /// <summary>Every "$id" node of the data, so a "$ref" met before its object can be read.</summary>
        void IndexIds(fsData data) {
            if (data.IsList) {
                foreach (fsData item in data.AsList) IndexIds(item);
            } else if (data.IsDictionary) {
                var dict = data.AsDictionary;
                if (dict.TryGetValue(IdKey, out fsData id) && id.IsString) idNodes.TryAdd(id.AsString, data);
                foreach (fsData item in dict.Values) IndexIds(item);
            }
        }

        void Register(string id, object instance) {
            if (id != null) readObjects[id] = instance;
        }

        fsResult Read(fsData data, Type declared, ref object result) {
            // a null for a value type becomes its default where it is stored
            result = null;
            if (data.IsNull) return fsResult.Success;
            declared = Nullable.GetUnderlyingType(declared) ?? declared;
            Type type = declared;
            string id = null;
            fsData body = data;
            Dictionary<string, fsData> dict = data.IsDictionary ? data.AsDictionary : null;
            if (dict != null) {
                if (dict.TryGetValue(RefKey, out fsData reference)) {
                    if (readObjects.TryGetValue(reference.AsString, out result)) return fsResult.Success;
                    if (idNodes.TryGetValue(reference.AsString, out fsData node)) return Read(node, declared, ref result);
                    return fsResult.Fail("No object with $id " + reference.AsString);
                }
                if (dict.TryGetValue(IdKey, out fsData idData)) {
                    id = idData.AsString;
                    // already read through an earlier "$ref"
                    if (readObjects.TryGetValue(id, out result)) return fsResult.Success;
                }
                if (dict.TryGetValue(TypeKey, out fsData typeName)) {
                    // The named type is taken even when the declared type cannot hold it;
                    // FullSerializer ignores such a "$type" and adds a message instead.
                    type = ResolveType(typeName.AsString);
                    if (type == null) {
                        result = null;
                        return fsResult.Fail("Unknown type " + typeName.AsString);
                    }
                }
                if (dict.TryGetValue(ContentKey, out fsData content)) body = content;
            }

            if (IsPlain(type)) {
                result = ReadPlain(type, body);
                return fsResult.Success;
            }
            fsDirectConverter converter = GetConverter(type);
            if (converter == null && IsCollection(type)) return ReadCollection(type, body, id, ref result);
            if (dict == null) {
                result = null;
                return fsResult.Fail("Expected an object for " + type.FullName);
            }
            fsResult read;
            if (converter != null) {
                result = converter.CreateInstance(data, type);
                Register(id, result);
                read = converter.TryDeserialize(dict, ref result);
            } else {
                result = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                Register(id, result);
                read = ReadMembers(type, dict, result);
            }
            Register(id, result);
            return read;
        }

        static object ReadPlain(Type type, fsData data) {
            object value = data.RawValue;
            if (type == typeof(string)) return value as string;
            if (type == typeof(DateTime)) return DateTime.Parse((string)value, Invariant, DateTimeStyles.RoundtripKind);
            if (type.IsEnum) return value is string name ? Enum.Parse(type, name) : Enum.ToObject(type, value);
            if (type == typeof(char)) return ((string)value)[0];
            // NaN and infinities are written as strings
            if (value is string number) value = double.Parse(number, Invariant);
            return Convert.ChangeType(value, type, Invariant);
        }

        fsResult ReadCollection(Type type, fsData body, string id, ref object result) {
            var read = fsResult.Success;
            if (type.IsArray) {
                Type element = type.GetElementType();
                List<fsData> items = body.AsList;
                Array array = Array.CreateInstance(element, items.Count);
                result = array;
                Register(id, array);
                for (int i = 0; i < items.Count; i++) {
                    object item = null;
                    read += Read(items[i], element, ref item);
                    array.SetValue(item, i);
                }
                return read;
            }
            result = Activator.CreateInstance(type, true);
            Register(id, result);
            Type dictionaryType = type.GetInterface("IDictionary`2");
            if (dictionaryType != null) {
                Type[] kv = dictionaryType.GetGenericArguments();
                var dictionary = (IDictionary)result;
                if (body.IsDictionary) {
                    foreach (var pair in body.AsDictionary) {
                        object item = null;
                        read += Read(pair.Value, kv[1], ref item);
                        dictionary[pair.Key] = item;
                    }
                    return read;
                }
                foreach (fsData pair in body.AsList) {
                    object key = null, item = null;
                    read += Read(pair.AsDictionary["Key"], kv[0], ref key);
                    read += Read(pair.AsDictionary["Value"], kv[1], ref item);
                    dictionary[key] = item;
                }
                return read;
            }
            Type collectionType = type.GetInterface("ICollection`1");
            Type elementType = collectionType.GetGenericArguments()[0];
            MethodInfo add = collectionType.GetMethod("Add");
            foreach (fsData data in body.AsList) {
                object item = null;
                read += Read(data, elementType, ref item);
                add.Invoke(result, new[] { item });
            }
            return read;
        }

        fsResult ReadMembers(Type type, Dictionary<string, fsData> dict, object instance) {
            var read = fsResult.Success;
            foreach (var member in Members(type)) {
                if (!dict.TryGetValue(member.Key, out fsData data)) continue;
                object value = null;
                read += Read(data, member.Value.FieldType, ref value);
                member.Value.SetValue(instance, value);
            }
            return read;
        }

        static Type ResolveType(string name) {
            lock (typesByName) {
                if (!typesByName.TryGetValue(name, out Type type)) {
                    type = Type.GetType(name);
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                        if (type != null) break;
                        type = assembly.GetType(name);
                    }
                    typesByName[name] = type;
                }
                return type;
            }
        }
    }
}
