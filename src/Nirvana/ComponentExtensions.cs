using UnityEngine;

namespace Nirvana
{
    public static class ComponentExtensions
    {
        /// <summary>
        /// Gets the object's component of type T, or adds one that is not saved with the scene.
        /// </summary>
        public static T GetOrAddComponentDontSave<T>(this Component component) where T : Component
        {
            T target = component.GetComponent<T>();
            if (target == null)
            {
                target = component.gameObject.AddComponent<T>();
                target.hideFlags = HideFlags.DontSave;
            }
            return target;
        }
    }
}
