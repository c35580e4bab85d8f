/*
 * Holds a list of ints with a negation flag, read as a count, then a bool, then the values.
 * negation stores the inverse of the bool that was read.
 */
namespace QuestPlayer
{
    public class ValueList
    {
        public int[] values;
        public bool negation;

        public ValueList()
        {
        }

        public int Lenght
        {
            get { return values.Length; }
        }

        public void Load(LoadBuffer buf)
        {
            var len = buf.ReadInt();
            values = new int[len];
            negation = !buf.ReadBool();

            for (var i = 0; i < len; i++)
            {
                values[i] = buf.ReadInt();
            }
        }
    }
}
