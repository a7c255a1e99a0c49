// Stand-in for the Unity engine: Screen (a fixed-size screen, 1280x720) and Camera
// (orthographic, looking along +z without rotation).
//
// Camera.main is the first enabled Camera (in creation order) on an active object tagged "MainCamera", else null.
// orthographicSize defaults to Screen.height / 200 (100 pixels per world unit at 720 lines). The camera's position
// is the screen centre: screen = (world - camera) * Screen.height / (2 * orthographicSize) + screen centre in x and y;
// z is the distance from the camera (world.z - camera.z) and back.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
    }

    public class Camera : Behaviour
    {
        static readonly List<Camera> s_All = new List<Camera>();

        public float orthographicSize = Screen.height / 200f;

        protected Camera()
        {
            s_All.Add(this);
        }

        public static Camera main
        {
            get
            {
                s_All.RemoveAll(c => c.m_Destroyed);
                foreach (Camera c in s_All)
                {
                    if (c.m_Enabled && c.m_GameObject.activeInHierarchy && c.m_GameObject.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        float PixelsPerUnit()
        {
            return Screen.height / (2f * orthographicSize);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float ppu = PixelsPerUnit();
            return new Vector3((position.x - cam.x) * ppu + Screen.width * 0.5f, (position.y - cam.y) * ppu + Screen.height * 0.5f, position.z - cam.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cam = transform.position;
            float ppu = PixelsPerUnit();
            return new Vector3((position.x - Screen.width * 0.5f) / ppu + cam.x, (position.y - Screen.height * 0.5f) / ppu + cam.y, position.z + cam.z);
        }
    }
}
