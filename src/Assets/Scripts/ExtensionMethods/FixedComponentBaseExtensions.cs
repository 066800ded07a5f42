/*
 * Calls Start on a FixedComponentBase whose IsCreated is false, so other code can force its
 * initialization before use.
 */
using Assets.Scripts.Scripts;
using UnityEngine;

namespace Assets.Scripts.ExtensionMethods
{
    public static class FixedComponentBaseExtensions
    {
        public static void EnsureCreated(this FixedComponentBase fixedComponentBase)
        {
            if (!fixedComponentBase.IsCreated)
            {
                fixedComponentBase.Start();
            }
        }
    }
}
