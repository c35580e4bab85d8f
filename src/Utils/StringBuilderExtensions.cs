/*
 * StringBuilder helpers: Clear empties the builder by setting Length to zero, and IndexOf finds a
 * substring in place without calling ToString.
 */
using System.Text;

namespace Utils
{
    public static class StringBuilderExtensions
    {
        public static void Clear(this StringBuilder stringBuilder)
        {
            stringBuilder.Length = 0;
        }

        // http://www.dotnetperls.com/duplicate-msdn-stringbuilder
        public static int IndexOf(this StringBuilder sb, string value, int startIndex, bool ignoreCase)
        {
            int index;
            int length = value.Length;
            // This is the last start index where value still fits, plus one; a value longer than
            // the builder makes the loops skip and return -1.
            int maxSearchLength = (sb.Length - length) + 1;

            if (ignoreCase)
            {
                for (int i = startIndex; i < maxSearchLength; ++i)
                {
                    // Case is folded per character with char.ToLower, then the remaining
                    // characters are compared until one differs.
                    if (char.ToLower(sb[i]) == char.ToLower(value[0]))
                    {
                        index = 1;
                        while ((index < length) && (char.ToLower(sb[i + index]) == char.ToLower(value[index])))
                        {
                            ++index;
                        }

                        if (index == length)
                        {
                            return i;
                        }
                    }
                }
                return -1;
            }

            // Example: in abcabc, searching for ca from 0 finds c at 2 and a at 3, returning 2.
            for (int i = startIndex; i < maxSearchLength; ++i)
            {
                if (sb[i] == value[0])
                {
                    index = 1;
                    while ((index < length) && (sb[i + index] == value[index]))
                    {
                        ++index;
                    }

                    if (index == length)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }
    }
}
