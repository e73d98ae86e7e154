// A plain stand-in for the few members of Unity's UnityEditor API that this project calls; it is not
// the editor. The screen is text on standard output, a line a control, and the host (the example or
// a test) drags a handle by setting Handles.draggedPosition or Handles.draggedRotation beforehand.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityEditor
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CustomEditor : Attribute
    {
        internal readonly Type inspectedType;
        public CustomEditor(Type inspectedType) { this.inspectedType = inspectedType; }
    }

    public class Editor
    {
        public object target { get; private set; }
        public SerializedObject serializedObject { get; private set; }

        public virtual void OnInspectorGUI() { }

        // Creates the Editor subclass whose CustomEditor names the target's type, as Unity does on selection.
        public static Editor CreateEditor(object target)
        {
            // Unlike Unity, which falls back to a default inspector when no custom editor matches,
            // this stub throws from First when no Editor subclass has a CustomEditor for the
            // target's exact type.
            Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .First(t => t.IsSubclassOf(typeof(Editor)) && t.GetCustomAttribute<CustomEditor>()?.inspectedType == target.GetType());
            Editor editor = (Editor)Activator.CreateInstance(type);
            editor.target = target;
            editor.serializedObject = new SerializedObject(target);
            type.GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(editor, null);
            return editor;
        }
    }

    // The target's public fields in declaration order; an array is followed by its size and elements.
    public class SerializedObject
    {
        internal class Entry
        {
            public FieldInfo field;
            public int index, depth;
            public object value;
            public bool changed;
        }

        readonly object m_Target;
        internal readonly List<Entry> entries = new List<Entry>();

        public SerializedObject(object target) { m_Target = target; Update(); }

        public SerializedProperty FindProperty(string name)
        {
            int i = entries.FindIndex(e => e.depth == 0 && e.field.Name == name);
            return i < 0 ? null : new SerializedProperty(this, i);
        }

        public void Update()
        {
            entries.Clear();
            // Only public instance fields are listed here. Unity's serialized object also covers
            // private fields marked SerializeField and leaves out types it cannot serialize.
            foreach (FieldInfo field in m_Target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                object value = field.GetValue(m_Target);
                entries.Add(new Entry { field = field, index = -1, value = value });
                if (value is Array array)
                {
                    entries.Add(new Entry { field = field, index = -2, depth = 1, value = array.Length });
                    for (int i = 0; i < array.Length; i++)
                        entries.Add(new Entry { field = field, index = i, depth = 1, value = array.GetValue(i) });
                }
            }
        }

        /// <summary>
        /// Returns nothing here, whereas Unity's version returns whether anything was applied.
        /// </summary>
        public void ApplyModifiedProperties()
        {
            foreach (Entry e in entries.Where(e => e.changed))
            {
                if (e.index == -1) e.field.SetValue(m_Target, e.value);
                else if (e.index >= 0) ((Array)e.field.GetValue(m_Target)).SetValue(e.value, e.index);
                e.changed = false;
            }
        }
    }

    public class SerializedProperty
    {
        readonly SerializedObject m_Object;
        int m_Index;

        internal SerializedProperty(SerializedObject serializedObject, int index) { m_Object = serializedObject; m_Index = index; }

        SerializedObject.Entry entry => m_Object.entries[m_Index];
        internal object value
        {
            get => entry.value;
            set { entry.value = value; entry.changed = true; }
        }

        public bool boolValue { get => (bool)value; set => this.value = value; }
        public float floatValue { get => (float)value; set => this.value = value; }

        public SerializedProperty Copy() => new SerializedProperty(m_Object, m_Index);

        // Moves to the first child when asked and there is one, else to the next property at the same or an outer level.
        public bool NextVisible(bool enterChildren)
        {
            int depth = entry.depth, next = m_Index + 1;
            if (!enterChildren)
                while (next < m_Object.entries.Count && m_Object.entries[next].depth > depth) next++;
            if (next >= m_Object.entries.Count) return false;
            m_Index = next;
            return true;
        }
    }

    /// <summary>
    /// Only Warning exists here; Unity's MessageType also has None, Info and Error.
    /// </summary>
    public enum MessageType { Warning }

    public enum Tool { View, Move, Rotate, Scale }

    public static class Tools
    {
        public static Tool current;
    }

    public static class EditorStyles
    {
        public static GUIStyle boldLabel = new GUIStyle();
    }

    public static class EditorGUI
    {
        static readonly Stack<bool> s_DisabledGroups = new Stack<bool>();
        public static int indentLevel;

        public static void BeginDisabledGroup(bool disabled) => s_DisabledGroups.Push(disabled);
        public static void EndDisabledGroup() => s_DisabledGroups.Pop();

        internal static void Print(string text) =>
            Console.WriteLine(new string(' ', 2 * indentLevel) + text + (s_DisabledGroups.Contains(true) ? " (disabled)" : ""));

        // Draws the label, then one consecutive property for each sub-label.
        public static void MultiPropertyField(Rect position, GUIContent[] subLabels, SerializedProperty valuesIterator, GUIContent label)
        {
            Print(label.text);
            indentLevel++;
            foreach (GUIContent subLabel in subLabels)
            {
                EditorGUILayout.PropertyField(valuesIterator, subLabel);
                valuesIterator.NextVisible(false);
            }
            indentLevel--;
        }
    }

    public static class EditorGUILayout
    {
        public static void LabelField(GUIContent label, GUIStyle style) => EditorGUI.Print(label.text);
        public static void PropertyField(SerializedProperty property, GUIContent label) =>
            EditorGUI.Print(FormattableString.Invariant($"{label.text}: {property.value}"));
        public static void HelpBox(string message, MessageType type) => EditorGUI.Print($"{type}: {message}");
        /// <summary>
        /// Always an empty Rect here, where Unity returns the next rectangle reserved by the
        /// layout.
        /// </summary>
        public static Rect GetControlRect(bool hasLabel) => new Rect();
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
    }

    public static class Handles
    {
        public static Color color;
        public static Vector3? draggedPosition;
        public static Quaternion? draggedRotation;

        public static void DrawLine(Vector3 p1, Vector3 p2) => Console.WriteLine($"DrawLine {p1} {p2} {color}");

        // A handle returns what it is given, unless the host dragged it: then it returns that, once, and sets GUI.changed.
        public static Vector3 PositionHandle(Vector3 position, Quaternion rotation) => Drag(ref draggedPosition, position);
        public static Quaternion RotationHandle(Quaternion rotation, Vector3 position) => Drag(ref draggedRotation, rotation);

        static T Drag<T>(ref T? dragged, T value) where T : struct
        {
            if (dragged == null) return value;
            value = dragged.Value;
            dragged = null;
            GUI.changed = true;
            return value;
        }
    }
}
