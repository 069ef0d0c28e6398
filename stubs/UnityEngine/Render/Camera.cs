// Stands in for UnityEngine.Camera: Camera.main lookup and a real perspective/orthographic projection from the camera's
// transform onto Screen.width x Screen.height (camera looks along its +Z).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();

        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        /// <summary>Cameras join the lookup list when first enabled on a live (non-prefab) object.</summary>
        void OnEnable() { if (!all.Contains(this)) all.Add(this); }

        /// <summary>The first enabled camera tagged "MainCamera"; else (unlike Unity) the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c == null);
                Camera first = null;
                foreach (var c in all)
                {
                    if (!c.isActiveAndEnabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public float aspect => (float)Screen.width / Screen.height;
        float TanHalf => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>Screen pixels (origin bottom left); z = depth along the camera's forward in world units.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float nx, ny;
            if (orthographic) { nx = c.x / (orthographicSize * aspect); ny = c.y / orthographicSize; }
            else { nx = c.x / (c.z * TanHalf * aspect); ny = c.y / (c.z * TanHalf); }
            return new Vector3((nx + 1) * 0.5f * Screen.width, (ny + 1) * 0.5f * Screen.height, c.z);
        }

        /// <summary>Camera-space point under the screen point at depth z.</summary>
        Vector3 CameraPoint(Vector3 s, float z)
        {
            float nx = 2 * s.x / Screen.width - 1, ny = 2 * s.y / Screen.height - 1;
            return orthographic ? new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, z)
                                : new Vector3(nx * TanHalf * aspect * z, ny * TanHalf * z, z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s) => transform.position + transform.rotation * CameraPoint(s, s.z);

        /// <summary>Ray from the near plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 s)
        {
            var rot = transform.rotation;
            var near = CameraPoint(s, nearClipPlane);
            var dir = orthographic ? Vector3.forward : near;
            return new Ray(transform.position + rot * near, rot * dir);
        }
    }
}
