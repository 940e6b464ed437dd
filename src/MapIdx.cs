/*
 * Holds a map index and two text labels.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MapIdx : MonoBehaviour
{
    public int idx;

    public Text txt_map;
    public Text txtround;
}
