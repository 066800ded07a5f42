/*
 * Follows this component's enabled state by switching global shader keywords, so water shaders use
 * or skip vertex displacement. It also runs in edit mode.
 */
using UnityEngine;

namespace UnityStandardAssets.Water
{
    [RequireComponent(typeof(WaterBase))]
    [ExecuteInEditMode]
    public class Displace : MonoBehaviour
    {
        public void Awake()
        {
            // Sets the keywords to match the starting enabled state, whether or not an enable or
            // disable callback follows.
            if (enabled)
                OnEnable();
            else
                OnDisable();
        }

        public void OnEnable()
        {
            // Shader keywords set this way are global and affect every material.
            Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
            Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
        }

        public void OnDisable()
        {
            Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
            Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
        }
    }
}
