/*
 * Same keyword switching as Displace, under a separate component type.
 */
using UnityEngine;

namespace UnityStandardAssets.Water
{
    [RequireComponent(typeof(WaterBase))]
    [ExecuteInEditMode]
    public class GerstnerDisplace : Displace
    {
    }
}
