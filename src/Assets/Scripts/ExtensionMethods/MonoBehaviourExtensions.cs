/*
 * Component lookups by object name. The child variants search the caller and its active
 * descendants. The GameObject variants find the named object anywhere in the scene, regardless of
 * the caller.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.ExtensionMethods
{
    public static class MonoBehaviourExtensions
    {
        public static TComponent GetChildComponent<TComponent>(this MonoBehaviour behavior, string childName)
            where TComponent : Component
        {
            // Gives null when nothing matches; SingleOrDefault throws when two matching objects
            // carry the component.
            return
                behavior.GetComponentsInChildren<TComponent>().SingleOrDefault(c => c.gameObject.name == childName);
        }

        public static List<TComponent> GetChildComponents<TComponent>(this MonoBehaviour behavior, string childName)
            where TComponent : Component
        {
            return
                behavior.GetComponentsInChildren<TComponent>().Where(c => c.gameObject.name == childName).ToList();
        }

        public static IEnumerable<TComponent> GetGameObjectComponents<TComponent>(this MonoBehaviour behavior, string gameObjectName) where TComponent : Component
        {
            var obj = GameObject.Find(gameObjectName);

            // An absent object gives an empty sequence. GetGameObjectComponent then returns null,
            // but it throws if the object holds several such components.
            return obj == null ? new TComponent[0] : obj.GetComponents<TComponent>();
        }

        public static TComponent GetGameObjectComponent<TComponent>(this MonoBehaviour behavior, string gameObjectName) where TComponent : Component
        {
            return behavior.GetGameObjectComponents<TComponent>(gameObjectName).SingleOrDefault();
        }
    }
}
