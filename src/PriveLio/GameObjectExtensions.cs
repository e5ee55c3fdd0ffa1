using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

namespace PriveLio
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Turns the object about z by angle degrees over that many seconds, from where it is now.
        /// </summary>
        public static void Rotate(this GameObject obj, float angle, float seconds)
        {
            HOTween.To(obj.transform, seconds, new TweenParms().Prop("localRotation", new PlugQuaternion(new Vector3(0, 0, angle), true)));
        }
    }
}
