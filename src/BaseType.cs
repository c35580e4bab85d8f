/// <summary>
/// Space base kinds; SpaceBase's converter stores its baseType as this.
/// </summary>
public enum BaseType
{
    MilitaryBase,
    ScienceBase,
    BusinessCenter,
    PiratesBase,
    MedicalCenter
}
