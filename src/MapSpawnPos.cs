/*
 * Holds a public list of GameObjects, starting empty, for the inspector or other code to fill.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapSpawnPos : MonoBehaviour {
    public List<GameObject> Pos = new List<GameObject>();

}
