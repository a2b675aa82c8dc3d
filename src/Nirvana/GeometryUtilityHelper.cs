/*
 * Computes a camera's six frustum planes from its projection-times-view matrix into an array the
 * caller owns, so nothing is allocated; each plane is the matrix's bottom row plus or minus one
 * other row, normalized by SetPlane.
 */
using UnityEngine;

namespace Nirvana {
  public static class GeometryUtilityHelper {
    /// <summary>
    /// Fills planes with the camera's six frustum planes (left, right, bottom, top, near, far),
    /// normals pointing inward, without allocating.
    /// </summary>
    public static void ExtractPlanes(Plane[] planes, Camera camera) {
      // planes needs at least six elements; a point p lies inside when dot(normal, p) + distance
      // is at least zero for all six.
      Matrix4x4 m = camera.projectionMatrix * camera.worldToCameraMatrix;
      SetPlane(ref planes[0], m.m30 + m.m00, m.m31 + m.m01, m.m32 + m.m02, m.m33 + m.m03);
      SetPlane(ref planes[1], m.m30 - m.m00, m.m31 - m.m01, m.m32 - m.m02, m.m33 - m.m03);
      SetPlane(ref planes[2], m.m30 + m.m10, m.m31 + m.m11, m.m32 + m.m12, m.m33 + m.m13);
      SetPlane(ref planes[3], m.m30 - m.m10, m.m31 - m.m11, m.m32 - m.m12, m.m33 - m.m13);
      SetPlane(ref planes[4], m.m30 + m.m20, m.m31 + m.m21, m.m32 + m.m22, m.m33 + m.m23);
      SetPlane(ref planes[5], m.m30 - m.m20, m.m31 - m.m21, m.m32 - m.m22, m.m33 - m.m23);
    }

    private static void SetPlane(ref Plane plane, float a, float b, float c, float d) {
      float length = Mathf.Sqrt(a * a + b * b + c * c);
      plane.normal = new Vector3(a / length, b / length, c / length);
      plane.distance = d / length;
    }
  }
}
