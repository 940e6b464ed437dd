/// <summary>
/// Bullet kinds, set on BulletManager.type when Scenes builds bullets.
/// </summary>
public enum eBulletType
{
    Base,
    Bounce,
    EnemyBounce,
}
