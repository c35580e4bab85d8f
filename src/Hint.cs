/*
 * Serializable hint text with a flag recording whether it was seen.
 */
using FullSerializer;

[fsObject]
public class Hint
{
    public string hintText;
    public bool seen;

    public Hint()
    {
    }

    public Hint(string hintText)
    {
        this.hintText = hintText;
    }
}
