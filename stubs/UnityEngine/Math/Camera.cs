// Stand-in for UnityEngine.Camera (engine): a perspective projection from the camera's transform over Screen.width/height.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// The near plane is fixed at Unity's default of 0.3 and cannot be changed here, and
        /// projection is always perspective over the full screen, with no orthographic mode or
        /// viewport rect.
        /// </summary>
        const float NearClipPlane = 0.3f;

        public float fieldOfView = 60f;
        public int cullingMask = -1;

        // The first enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                foreach (Object o in Engine.FindObjects(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        float Aspect
        {
            get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; }
        }

        float TanHalfFov
        {
            get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f); }
        }

        // Camera-space direction (z = 1) through a viewport point.
        Vector3 ViewDirection(Vector3 viewport)
        {
            float t = TanHalfFov;
            return new Vector3((viewport.x - 0.5f) * 2f * t * Aspect, (viewport.y - 0.5f) * 2f * t, 1f);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * (ViewDirection(position) * position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float t = TanHalfFov;
            return new Vector3(0.5f + local.x / (2f * t * Aspect * local.z), 0.5f + local.y / (2f * t * local.z), local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        // The ray starts on the near clip plane, as in the engine.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 d = transform.rotation * ViewDirection(ScreenToViewportPoint(position));
            return new Ray(transform.position + d * NearClipPlane, d);
        }
    }
}
