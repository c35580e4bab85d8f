/*
 * Reads sequentially over a private copy of quest data bytes. Each Read method checks the
 * remaining length and throws InvalidOperationException if the read would run past the end;
 * otherwise it decodes at currentPos and advances it. Callers must read fields in exactly the
 * order they were written, because nothing in the data marks field boundaries. Ints and doubles
 * use BitConverter's machine byte order, strings are UTF-16 lines, and expressions are strings
 * compiled on read.
 */
using System;
using System.Text;
using QuestPlayer.Expressions;
using Utils;

namespace QuestPlayer
{
    public class LoadBuffer
    {
        private readonly byte[] data;
        private int currentPos;
        private readonly int endPos;
        private readonly StringBuilder stringBuilder = new StringBuilder();

        public LoadBuffer(byte[] data)
        {
            // Because of the clone, later changes to the caller's array do not affect reading.
            this.data = (byte[])data.Clone();
            endPos = data.Length;
        }

        public bool ReadBool()
        {
            var b = ReadByte();
            return b != 0;
        }

        public byte ReadByte()
        {
            if (currentPos + 1 > endPos)
                throw new InvalidOperationException("Quest load buffer length exceeded");
            var res = data[currentPos];
            currentPos++;
            return res;
        }

        public int ReadInt()
        {
            if (currentPos + 4 > endPos)
                throw new InvalidOperationException("Quest load buffer length exceeded");
            var res = BitConverter.ToInt32(data, currentPos);
            currentPos += 4;
            return res;
        }

        public double ReadDouble()
        {
            if (currentPos + 8 > endPos)
                throw new InvalidOperationException("Quest load buffer length exceeded");
            var res = BitConverter.ToDouble(data, currentPos);
            currentPos += 8;
            return res;
        }

        /// <summary>
        /// Reads a line count, then each line as a char length followed by UTF-16 text, joining the
        /// lines with newlines. A count of zero or less gives an empty string.
        /// </summary>
        public string ReadString()
        {
            stringBuilder.Clear();
            var count = ReadInt();
            for (var i = 0; i < count; i++) {
                if (i > 0)
                    stringBuilder.AppendLine();
                // The length counts chars, so it is doubled to get bytes: 3 chars take 6 bytes.
                var len = ReadInt();
                // Comparing against half the remaining bytes before doubling keeps len * 2 from
                // overflowing.
                if (len < 0 || len > (endPos - currentPos) / 2)
                    throw new InvalidOperationException("Quest load buffer length exceeded");
                len *= 2;
                stringBuilder.Append(Encoding.Unicode.GetString(data, currentPos, len));
                currentPos += len;
            }
            return stringBuilder.ToString();
        }

        public ExpressionElement ReadExpression()
        {
            var str = ReadString();
            // An empty string means there is no expression; otherwise the whole string is
            // compiled.
            if (str == string.Empty)
                return null;
            return ExpressionCompiler.CompileExpression(str, 0, str.Length, 0);
        }
    }
}
