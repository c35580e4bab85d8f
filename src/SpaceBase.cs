/*
 * Serializable space base record: type, name and docking count, all held in public fields.
 */
using FullSerializer;

[fsObject]
public class SpaceBase
{
    public BaseType baseType;
    public string name;
    public int dockingCount;

    public SpaceBase()
    {
 
    }

	public SpaceBase(BaseType baseType, string name)
	{
		this.baseType = baseType;
		this.name = name;
	}
}
