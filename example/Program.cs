// Does Unity's part: a rig with a tracked camera, the editor that selecting it creates, one Inspector
// repaint and one Scene-view event with the tool and the drag given on the command line:
// [View|Move|Rotate] [x y z], a world position for Move, Euler angles for Rotate.
using System;
using System.Globalization;
using System.Reflection;
using UnityEditor;
using UnityEngine;

GameObject rig = new GameObject();
rig.transform.localPosition = new Vector3(10, 0, 0);
GameObject head = new GameObject();
head.transform.parent = rig.transform;
head.AddComponent<Camera>();
HeadTracker tracker = head.AddComponent<HeadTracker>();
tracker.m_ScreenPosition = new Vector3(0, 1, 2);

Editor editor = Editor.CreateEditor(tracker);
editor.OnInspectorGUI();

Tools.current = args.Length > 0 ? Enum.Parse<Tool>(args[0], true) : Tool.Move;
if (args.Length > 3)
{
    Vector3 drag = new Vector3(Arg(1), Arg(2), Arg(3));
    if (Tools.current == Tool.Move) Handles.draggedPosition = drag;
    if (Tools.current == Tool.Rotate) Handles.draggedRotation = Quaternion.Euler(drag);
}
editor.GetType().GetMethod("OnSceneGUI", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, null);
Console.WriteLine($"m_ScreenPosition: {tracker.m_ScreenPosition}");
Console.WriteLine($"m_ScreenOrientation: {tracker.m_ScreenOrientation}");

float Arg(int i) => float.Parse(args[i], CultureInfo.InvariantCulture);
