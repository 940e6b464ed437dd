/*
 * Fires a burst of pooled bullets from the pet toward whatever the player's Character currently
 * targets. Shot copies that target once and starts MutiShoot, which aims and fires one bullet per
 * step, 0.1 seconds apart.
 */
using UnityEngine;
using System.Collections;

public class PetBullet : BulletBase
{
    public int BulletCount = 1;
    private Transform bulletPos;
    
    public override void Shot()
    {
        target = null;
        if (GameManager.Instance.Player.GetComponent<Character>().target != null)
        {
            target = GameManager.Instance.Player.GetComponent<Character>().target.transform;
        }
        // The coroutine lets the burst's bullets go out over several frames instead of all at
        // once.
        StartCoroutine(MutiShoot());
    }

    public IEnumerator MutiShoot()
    {
        // If the target is lost mid-burst, the loop breaks and the remaining bullets are not
        // fired.
        for (int i = 0; i < BulletCount; ++i)
        {
            if (target != null)
            {
                bulletPos = null;
                // Safe to call only here, because LookEnemy reads target without checking it.
                LookEnemy();
                Vector3 shotOffset = new Vector3(0f, 2f, 0.75f);
                GameObject bullet = ObjectPoolManager.Instance.GetPooledObject("PetBullet", 4);
                bullet.transform.localPosition = this.gameObject.transform.localPosition;
                bulletPos = bullet.transform;
                bullet.SetActive(true);

                Vector3 pos = target.transform.localPosition;
                // Spreads the burst: x jitters by up to 1 either way and z moves 2 per bullet, so
                // with BulletCount 3 the z offsets are 0, 2 and 4.
                Vector3 newpos = new Vector3(pos.x + Random.Range(-1f,1f), pos.y, pos.z + (i * 2f));

                // The aim point is shifted back by the same offset that raised the start point.
                bullet.GetComponent<BulletManager>().Shoot(bulletPos, this.gameObject.transform.localPosition + shotOffset, newpos - shotOffset, 20, 5);

                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                break;
            }
        }
            
    }

    public void LookEnemy()
    {
        // Heights are zeroed so the pet turns only around the vertical axis.
        Vector3 direction = new Vector3(target.transform.position.x, 0, target.transform.position.z) - new Vector3(transform.position.x, 0, transform.position.z);
        direction.Normalize();
        transform.rotation = Quaternion.LookRotation(direction);
    }
}
