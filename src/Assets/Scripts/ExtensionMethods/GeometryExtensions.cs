/*
 * Geometry helpers for vision tests. IsInside splits the direction to a target into a horizontal
 * and a vertical angle from the transform's forward. It checks both against half the FieldOfView
 * angles and checks the distance against its range, drawing the cone with DebugDraw on every call.
 */
using Assets.Scripts.Intelligences;
using UnityEngine;

namespace Assets.Scripts.ExtensionMethods
{
    public static class GeometryExtensions
    {
        public static Vector3 Abs(this Vector3 vector)
        {
            return new Vector3(System.Math.Abs(vector.x), System.Math.Abs(vector.y), System.Math.Abs(vector.z));
        }

        public static bool IsInside(this FieldOfView fow, Transform transform, Vector3 targetPoint)
        {
            var toTarget = targetPoint - transform.position;

            // Projecting out up leaves the horizontal part, and projecting out right leaves the
            // vertical part. Each is compared to forward separately.
            var horProjection = Vector3.ProjectOnPlane(toTarget, transform.up);
            var verProjection = Vector3.ProjectOnPlane(toTarget, transform.right);

            var hAngle = System.Math.Abs(Vector3.Angle(horProjection, transform.forward));
            var vAngle = System.Math.Abs(Vector3.Angle(verProjection, transform.forward));
            var distance = Vector3.Distance(targetPoint, transform.position);

            // Half angles are used because the cone spreads to both sides: HorizontalAngle 140
            // accepts up to 70 degrees left or right.
            var result = fow.HorizontalAngle / 2 >= hAngle
                && fow.VerticalAngle / 2 >= vAngle
                && fow.Distance >= distance;

            fow.DebugDraw(transform);

            return result;
        }

        public static void DebugDraw(this FieldOfView fow, Transform origin)
        {
            // The side edges rotate forward about world Y through Euler, and the vertical edges
            // rotate about the origin's own right axis. Each ray is Distance long.
            Vector3 frontRayPoint = Quaternion.Euler(new Vector3(0, fow.HorizontalAngle / 2.0f)) * origin.forward
                                    * fow.Distance;
            Vector3 leftRayPoint = Quaternion.Euler(new Vector3(0, fow.HorizontalAngle / -2.0f)) * origin.forward
                                   * fow.Distance;
            Vector3 topRayPoint = Quaternion.AngleAxis(fow.VerticalAngle / 2, origin.right) * origin.forward
                                  * fow.Distance;
            Vector3 bottomRayPoint = Quaternion.AngleAxis(fow.VerticalAngle / -2, origin.right) * origin.forward
                                     * fow.Distance;

            // Debug rays and lines last one frame and appear only in the editor.
            Debug.DrawRay(origin.position, frontRayPoint);
            Debug.DrawRay(origin.position, leftRayPoint);
            Debug.DrawRay(origin.position, topRayPoint);
            Debug.DrawRay(origin.position, bottomRayPoint);

            // Joins the four ray ends pairwise into a wireframe outline.
            Debug.DrawLine(origin.position + frontRayPoint, origin.position + leftRayPoint);
            Debug.DrawLine(origin.position + frontRayPoint, origin.position + topRayPoint);
            Debug.DrawLine(origin.position + frontRayPoint, origin.position + bottomRayPoint);
            Debug.DrawLine(origin.position + leftRayPoint, origin.position + topRayPoint);
            Debug.DrawLine(origin.position + leftRayPoint, origin.position + bottomRayPoint);
            Debug.DrawLine(origin.position + topRayPoint, origin.position + bottomRayPoint);
        }
    }
}
