/*
 * Reads only the version header of quest data, with the same checks and defaults as the Quest
 * constructor, so that name and version are known without loading locations, paths or variables. A
 * version equal to Quest.MaxSupportedVersion supplies major and minor numbers, and any older
 * supported version gets 1.0.
 */
using System;

namespace QuestPlayer
{
    public class QuestBasicInfo
    {
        public readonly string name;
        public readonly int majorVersion;
        public readonly int minorVersion;

        public QuestBasicInfo(string name, byte[] data)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            this.name = name;

            var buf = new LoadBuffer(data);

            var version = buf.ReadInt();
            if (version > Quest.MaxSupportedVersion || version < Quest.MinSupportedVersion)
            {
                throw new Exception(string.Format("QuestName: {0}, Version not supported: {1}", name, version));
            }

            if (version >= Quest.MaxSupportedVersion)
            {
                majorVersion = buf.ReadInt();
                minorVersion = buf.ReadInt();
                buf.ReadString(); // Build - not used
            }
            else
            {
                majorVersion = 1;
                minorVersion = 0;
            }
        }
    }
}
