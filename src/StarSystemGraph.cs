/// <summary>
/// A Graph specialised to StarSystem nodes, adding no members of its own.
/// </summary>
public class StarSystemGraph : Graph<StarSystem>
{


}
