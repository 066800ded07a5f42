/*
 * Switches Unity's global fog settings between an underwater look and a surface look each time
 * UpdateState is called, with a white sonar-vision variant of each. The same call raises
 * DolphinSubmerged when IsDolphinUnderwater is true after being false on the previous call.
 * Callers set IsDolphinUnderwater and UseSonnarVision before calling UpdateState.
 */
using System;
using Assets.Scripts.Scripts;
using UnityEngine;

namespace Assets.Scripts.Rendering
{
    public class EnviromentManager
    {
        /// <summary>
        /// Holds the IsDolphinUnderwater value seen by the previous UpdateState call, so a
        /// false-to-true change can be detected.
        /// </summary>
        public bool lastIsUnderwater;
        public bool UseSonnarVision { get; set; }

        public bool IsDolphinUnderwater { get; set; }

        public bool IsCameraUnderwater
        {
            // The camera counts as underwater at or below a world height of 10.15.
            get { return Camera.main.transform.position.y <= 10.15; }
        }

        public event EventHandler<DolphinSubmergedEventArgs> DolphinSubmerged;

        void UnderWaterVision()
        {
            if (UseSonnarVision)
            {
                RenderSettings.fogDensity = 0.01f;
                RenderSettings.fogColor = new Color(1.0f, 1.0f, 1.0f);
                RenderSettings.fog = false;
            }
            else
            {
                RenderSettings.fogDensity = 0.05f;
                RenderSettings.fogColor = new Color(0.21f, 0.34f, 0.35f);
                RenderSettings.fog = true;
            }
        }

        void OverWaterVision()
        {
            if (UseSonnarVision)
            {
                RenderSettings.fogDensity = 1f;
                RenderSettings.fogColor = new Color(1.0f, 1.0f, 1.0f);
                RenderSettings.fogStartDistance = 0;
                RenderSettings.fog = true;
            }
            else
            {
                RenderSettings.fog = false;
            }
        }

        public void UpdateState()
        {
            if (lastIsUnderwater == false && IsDolphinUnderwater == true)
            {
                if (DolphinSubmerged != null) DolphinSubmerged(this, new DolphinSubmergedEventArgs());
            }

            // Stored after the check, so DolphinSubmerged fires once per submersion rather than on
            // every call while submerged.
            lastIsUnderwater = IsDolphinUnderwater;

            if (IsDolphinUnderwater)
            {
                UnderWaterVision();
            }
            else
            {
                OverWaterVision();
            }
        }
    }
}
