/*
 * Scene singleton holding the map and skill sprite lists, reachable through Instance once Awake
 * has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class MNRes : MonoBehaviour
{
    static MNRes mnres;

    public static MNRes Instance
    {
        get
        {
            return mnres;
        }
    }
    public List<Sprite> MapSprite = new List<Sprite>();
    public List<Sprite> SkillSprite = new List<Sprite>();

    private void Awake()
    {
        mnres = this;
    }


}
