/*
 * Plays, stops and mutes audio sources chosen by GameObject name from two lists filled in the
 * Inspector, one for background music and one for effects. Each method acts on the first source
 * whose name matches and does nothing when none does.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoSingleton<SoundManager>
{
    public List<AudioSource> Bgm_Audio = new List<AudioSource>() ;
    public List<AudioSource> Eff_Audio = new List<AudioSource>() ;

    public void PlayBGSound(string name, bool loop = true)
    {
        for(int i = 0 ; i < Bgm_Audio.Count ; i++ )
        {
            if(Bgm_Audio[i].name == name)
            {
                // Returning while playing keeps a repeated call from restarting the track from the
                // start.
                if(Bgm_Audio[i].isPlaying) return;                 //AudioSource.isPlaying ( AudioSource 가 playing 중 ! ) 
                Bgm_Audio[i].Play();
                Bgm_Audio[i].loop = loop;

                return;
            }
        }
    }

    public void PlayBGVol(string name)
    {
        for(int i = 0 ; i < Bgm_Audio.Count ; i++ )
        {
            if(Bgm_Audio[i].name == name)
            {
                // Volume 1 here and 0 in PlayBGVolDown mute or unmute without stopping, so
                // playback position keeps advancing.
                Bgm_Audio[i].volume = 1f;
                return;
            }
        }
    }

    public void PlayBGVolDown(string name)
    {
        for(int i = 0 ; i < Bgm_Audio.Count ; i++ )
        {
            if(Bgm_Audio[i].name == name)
            {
                Bgm_Audio[i].volume = 0f;
                return;
            }
        }
    }

    public void StopBGSound(string name)
    {
        for(int i = 0 ; i < Bgm_Audio.Count ; i++ )
        {
            if(Bgm_Audio[i].name == name)
            {
                Bgm_Audio[i].Stop();
                return;
            }
        }
    }

    public void PlayEffectSound(string name, bool loop = false)
    {
        for(int i = 0 ; i < Eff_Audio.Count ; i++ )
        {
            if(Eff_Audio[i].name == name)
            {
                if(loop){
                    // break leaves the search loop and ends the method, so an effect already
                    // playing is not restarted.
                    if(Eff_Audio[i].isPlaying) break;               //AudioSource.isPlaying ( AudioSource 가 playing 중 ! ) 
                    Eff_Audio[i].Play();
                    // The loop flag stays on the source, so a later play keeps whatever value this
                    // call set.
                    Eff_Audio[i].loop = loop;
                    
                    return;
                }
                else{
                    if(Eff_Audio[i].isPlaying) break;              //AudioSource.isPlaying ( AudioSource 가 playing 중 ! )
                    Eff_Audio[i].Play();
                    Eff_Audio[i].loop = loop;
                    return;
                }
            }
        }
    }

    public void StopEffectSound(string name)
    {
        for(int i = 0 ; i < Eff_Audio.Count ; i++ )
        {
            if(Eff_Audio[i].name == name)
            {
                Eff_Audio[i].Stop();
                return;
            }
        }
    }
}
