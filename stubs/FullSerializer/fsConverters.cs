// Stand-in for FullSerializer's fsBaseConverter and fsDirectConverter (the library's core is not
// in the project): a direct converter handles exactly one type, turning it into the members of a
// JSON object and back; SerializeMember/DeserializeMember hand each member on to the serializer.
using System;
using System.Collections.Generic;

namespace FullSerializer {
    public abstract class fsBaseConverter {
        /// <summary>The serializer that uses this converter; set when the converter is registered.</summary>
        public fsSerializer Serializer { get; internal set; }

        /// <summary>The instance that deserialization then fills.</summary>
        public virtual object CreateInstance(fsData data, Type storageType) {
            return Activator.CreateInstance(storageType, true);
        }

        protected fsResult SerializeMember<TMember>(Dictionary<string, fsData> data, string name, TMember value) {
            fsResult result = Serializer.TrySerialize(typeof(TMember), value, out fsData member);
            data[name] = member;
            return result;
        }

        /// <summary>A missing member fails and gives default(TMember).</summary>
        protected fsResult DeserializeMember<TMember>(Dictionary<string, fsData> data, string name, out TMember value) {
            value = default(TMember);
            if (!data.TryGetValue(name, out fsData member)) return fsResult.Fail("Unable to find member \"" + name + "\"");
            object read = null;
            fsResult result = Serializer.TryDeserialize(member, typeof(TMember), ref read);
            if (read is TMember typed) value = typed;
            return result;
        }
    }

    public abstract class fsDirectConverter : fsBaseConverter {
        public abstract Type ModelType { get; }
        internal abstract fsResult TrySerialize(object instance, Dictionary<string, fsData> serialized);
        internal abstract fsResult TryDeserialize(Dictionary<string, fsData> data, ref object instance);
    }

    public abstract class fsDirectConverter<TModel> : fsDirectConverter {
        public override Type ModelType => typeof(TModel);

        internal override fsResult TrySerialize(object instance, Dictionary<string, fsData> serialized) {
            return DoSerialize((TModel)instance, serialized);
        }

        internal override fsResult TryDeserialize(Dictionary<string, fsData> data, ref object instance) {
            var model = (TModel)instance;
            fsResult result = DoDeserialize(data, ref model);
            instance = model;
            return result;
        }

        protected abstract fsResult DoSerialize(TModel model, Dictionary<string, fsData> serialized);
        protected abstract fsResult DoDeserialize(Dictionary<string, fsData> data, ref TModel model);
    }
}
