// Stand-in for the minimap asset: the controller only looks it up in the scene.
using UnityEngine;

public class bl_MiniMap : MonoBehaviour { }
