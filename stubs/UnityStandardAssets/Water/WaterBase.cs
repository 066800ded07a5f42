// Stand-in for Unity's standard water asset: Displace only requires that it is present.
using UnityEngine;

namespace UnityStandardAssets.Water
{
    public class WaterBase : MonoBehaviour
    {
    }
}
