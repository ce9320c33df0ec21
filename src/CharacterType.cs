/// <summary>
/// Hero is another name for MainCharacter (0), and Enemy is another name for Owner (1).
/// </summary>
public enum CharacterType
{
    MainCharacter = 0,
    Owner = 1,
    Custom = 2,
    Hero = MainCharacter,
    Enemy = Owner
}
