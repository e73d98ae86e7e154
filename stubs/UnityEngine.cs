// A plain stand-in for the few members of Unity's UnityEngine API that this project calls; it is not
// the engine. Transforms carry a position only, and the math is handed to System.Numerics.
using System.Collections.Generic;
using System.Globalization;
using N = System.Numerics;

namespace UnityEngine
{
    public class GameObject
    {
        readonly List<Component> m_Components = new List<Component>();
        public Transform transform { get; }

        public GameObject() { transform = AddComponent<Transform>(); }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            m_Components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => m_Components.Find(c => c is T) as T;
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }

    public class Camera : Component
    {
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field here, so assigning a parent keeps localPosition and the world position
        /// moves with the parent. Unity's parent setter keeps the world position instead.
        /// </summary>
        public Transform parent;
        public Vector3 localPosition;

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = (N.Vector3)localPosition + point;
            return parent == null ? inParent : parent.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            N.Vector3 inParent = parent == null ? point : parent.InverseTransformPoint(point);
            return inParent - localPosition;
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public static Vector3 zero => new Vector3(0, 0);

        public Vector3(float x, float y) : this(x, y, 0) { }
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
        public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        internal N.Quaternion value;

        // Unity turns about Z first, then X, then Y.
        public static Quaternion Euler(Vector3 degrees)
        {
            N.Vector3 radians = (N.Vector3)degrees * (System.MathF.PI / 180);
            return new Quaternion { value = N.Quaternion.CreateFromYawPitchRoll(radians.Y, radians.X, radians.Z) };
        }

        public Vector3 eulerAngles
        {
            get
            {
                N.Vector3 forward = N.Vector3.Transform(N.Vector3.UnitZ, value);
                float x = System.MathF.Asin(System.Math.Clamp(-forward.Y, -1, 1));
                float y = System.MathF.Atan2(forward.X, forward.Z);
                float z = System.MathF.Atan2(N.Vector3.Transform(N.Vector3.UnitX, value).Y, N.Vector3.Transform(N.Vector3.UnitY, value).Y);
                return new Vector3(Degrees(x), Degrees(y), Degrees(z));
            }
        }

        static float Degrees(float radians) => (radians * 180 / System.MathF.PI + 360) % 360;
    }

    public struct Matrix4x4
    {
        N.Matrix4x4 m_Value;
        public static Matrix4x4 zero => new Matrix4x4();

        public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale) =>
            new Matrix4x4 { m_Value = N.Matrix4x4.CreateScale(scale) * N.Matrix4x4.CreateFromQuaternion(rotation.value) * N.Matrix4x4.CreateTranslation(position) };

        public Vector3 MultiplyPoint(Vector3 point) => N.Vector3.Transform(point, m_Value);
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color yellow => new Color { r = 1, g = 0.92f, b = 0.016f, a = 1 };
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public class GUIContent
    {
        public string text, tooltip;
        public GUIContent(string text, string tooltip = "") { this.text = text; this.tooltip = tooltip; }
    }

    public class GUIStyle { }

    /// <summary>
    /// Carries no fields here, unlike Unity's Rect with its position and size.
    /// </summary>
    public struct Rect { }

    public static class GUI
    {
        public static bool changed;
    }
}
