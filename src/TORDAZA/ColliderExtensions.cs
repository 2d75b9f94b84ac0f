/*
 * Extends Collider with a raycast that starts 0.1 units behind the ray origin and, on a miss,
 * casts in the opposite direction, again starting 0.1 units behind the origin.
 */
using UnityEngine;

namespace TORDAZA{
    public static class ColliderExtensions {
        public static bool RaycastReverseIfFail(this Collider collider, Ray ray, out RaycastHit rayHit)
        {
            Vector3 ori_origin = ray.origin;
            ray.origin -= ray.direction * 0.1f;
            if (collider.Raycast(ray, out rayHit, float.MaxValue))
            {
                return true;
            } else
            {
                ray.direction *= -1f;
                ray.origin = ori_origin - ray.direction * 0.1f;
                return collider.Raycast(ray, out rayHit, float.MaxValue);
            }
        }
    }
}
