/// <summary>
/// Enemy kinds; EnemyManager splits a Division enemy into two Normal ones.
/// </summary>
public enum eEnemyType
{
    Normal,
    Fly,
    Division,
}
