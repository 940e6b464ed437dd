/*
 * Drives a pet through one endless coroutine that runs once per frame. Each frame it copies the
 * player's current target, then either attacks, idles near the follow point, or walks toward it.
 * IsMoveCheck is the attack timer: it advances the shared time field while a target is known and
 * reports when _moveTime is passed.
 */
using UnityEngine;
using System.Collections;

public class PetManager : MonoBehaviour
{
    public float _moveSpeed;
    private float time;
    public float _moveTime;
    private Animator _anim;
    private Transform _petPos;
    private GameObject target;

    void Start()
    {
        _anim = this.gameObject.GetComponent<Animator>();
        _petPos = GameManager.Instance.Player.GetComponent<Character>()._petPos;
        if (GameManager.Instance.Player.GetComponent<Character>().target != null)
        {
            target = _petPos.gameObject.GetComponent<Character>().target;
        }
		StartCoroutine(update());
    }

	private IEnumerator update()
	{
		while(true)
		{
		    _anim.SetBool("IsRun", true);

		    if (GameManager.Instance.Player.GetComponent<Character>().target != null)
            {
                // The player's target replaces the pet's only when it is non-null, so the pet
                // keeps its last target after the player loses one.
                target = GameManager.Instance.Player.GetComponent<Character>().target;
            }

            RaycastHit hit;

            Vector3 _moveDir = (_petPos.transform.position - this.transform.position).normalized;
            float distance = Vector3.Distance(_petPos.transform.position, this.transform.position);

            // Calling IsMoveCheck advances the timer, so it must run once per frame for the timing
            // to hold.
            if (IsMoveCheck())
            {
                _anim.SetBool("IsRun", false);

                // The 0.5 and 0.3 second waits pause the whole loop, so the pet neither moves nor
                // retargets during an attack.
                yield return new WaitForSeconds(0.5f);

                _anim.SetBool("IsAttack_1", true);

                this.gameObject.GetComponent<BulletBase>().AttackOn(false);

                yield return new WaitForSeconds(0.3f);

                _anim.SetBool("IsAttack_1", false);

                // Resetting time restarts the wait; with _moveTime 2 the pet attacks roughly every
                // 2 seconds of frames plus the 0.8 seconds spent in the attack.
                time = 0f;
            }
            else if (distance < 3f)
            {
                _anim.SetBool("IsRun", false);
            }
            else
            {
                _anim.SetBool("IsRun", true);

                if (Physics.Raycast(this.transform.position, this.transform.forward, out hit, 2f))
                {
                    if (hit.transform != this.transform)
                    {
                        // Scaling the hit normal by 20 makes it dominate the unit-length
                        // direction, so the pet turns away from whatever is within 2 units ahead.
                        _moveDir = _moveDir + (hit.normal * 20f);
                    }
                }

                Quaternion _rot = Quaternion.LookRotation(_moveDir);
                transform.rotation = Quaternion.Slerp(this.transform.rotation, _rot, 3f * Time.deltaTime);

                // Movement follows the current facing, not _moveDir, so the path curves as the
                // slerp turns the pet.
                this.transform.position = this.transform.position + this.transform.forward * _moveSpeed * Time.deltaTime;
            }

            yield return null;
		}
    }

    public bool IsMoveCheck()
    {
        if (target == null)
        {
            return false;
        }
        time += Time.deltaTime;
        
        if (_moveTime < time)
        {
            return true;
        }
        return false;
    }
}
