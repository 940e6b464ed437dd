/// <summary>
/// Owner side of a bullet, set on BulletManager.objtype in Scenes.
/// </summary>
public enum eObjType
{
    Player,
    Enemy,
}
