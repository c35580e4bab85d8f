/*
 * Converts QuestPlayer.Event, a type nested in QuestPlayer, to and from a key-value map with five
 * keys: type, text, image, sound and backgroundMusic. Serialization writes them in that order.
 * Deserialization reads them back in the same order and assigns each to the model as soon as it is
 * read. Each member's result is merged into the returned result without stopping the rest.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

namespace FullSerializer.Speedup
{
    public class QuestPlayer_Event_DirectConverter : fsDirectConverter<QuestPlayer.Event>
    {
        protected override fsResult DoSerialize(QuestPlayer.Event model, Dictionary<string, fsData> serialized)
        {
            var result = fsResult.Success;
            result += SerializeMember(serialized, "type", model.type);
            result += SerializeMember(serialized, "text", model.text);
            result += SerializeMember(serialized, "image", model.image);
            result += SerializeMember(serialized, "sound", model.sound);
            result += SerializeMember(serialized, "backgroundMusic", model.backgroundMusic);
            return result;
        }

        /// <summary>
        /// model is passed by ref, so the assignments below reach the caller's instance, or the
        /// caller's storage if the type is a value type.
        /// </summary>
        protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref QuestPlayer.Event model)
        {
            var result = fsResult.Success;
            var tempType = model.type;
            result += DeserializeMember(data, "type", out tempType);
            model.type = tempType;
            var tempText = model.text;
            result += DeserializeMember(data, "text", out tempText);
            model.text = tempText;
            var tempImage = model.image;
            result += DeserializeMember(data, "image", out tempImage);
            model.image = tempImage;
            var tempSound = model.sound;
            result += DeserializeMember(data, "sound", out tempSound);
            model.sound = tempSound;
            var tempBackgroundMusic = model.backgroundMusic;
            result += DeserializeMember(data, "backgroundMusic", out tempBackgroundMusic);
            model.backgroundMusic = tempBackgroundMusic;
            return result;
        }

        public override object CreateInstance(fsData data, Type storageType)
        {
            // Builds an empty Event through the nested type's parameterless constructor.
            return new QuestPlayer.Event();
        }
    }
}
