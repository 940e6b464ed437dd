/*
 * Shakes this object either by playing its Animation clip or through a coroutine that jitters
 * localPosition and then restores it; isRunning keeps procedural shakes from overlapping.
 */
using UnityEngine;
using System.Collections;

public class CameraShakeSimpleScript : MonoBehaviour 
{
    bool isRunning = false;
    Animation anim;
    void Start ()
    {
        anim = GetComponent<Animation>();
    }

    public void ShakeCamera()
    {
        // Without an Animation component or clip, it falls back to a procedural shake of 0.25
        // units for 0.1 seconds.
        if(anim != null && anim.clip != null)
        {
            anim.Play(anim.clip.name);
        }
        else
        {
             ShakeCaller(0.25f, 0.1f);
        }
    }

    public void ShakeCaller (float amount, float duration)
    {
        // A call made while a shake is running is dropped, not queued.
        if (!isRunning)
        {
            StartCoroutine(Shake(amount, duration));
        }
    }
     
    private IEnumerator Shake(float amount, float duration)
    {
        isRunning = true;
         
        Vector3 originalPos = transform.localPosition;
        int counter = 0;
        
        while(duration > 0.01f)
        {
            counter++;
            // Offsets shrink as amount/counter; with the defaults, 0.1 minus 0.1 leaves 0, so one
            // pass runs with an offset within ±0.25 before the reset.
            float x = Random.Range(-1f, 1f) * (amount/counter);
            float y = Random.Range(-1f, 1f) * (amount/counter);
            transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(originalPos.x + x, originalPos.y + y, originalPos.z), 0.5f);
            duration -= 0.1f;     
            yield return new WaitForSeconds(0.1f);
        }
        transform.localPosition = originalPos;
        isRunning = false;
    }
}
