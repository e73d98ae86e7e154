/*
 * Builds a rig at x = 10 with a parented head that holds a Camera and a HeadTracker at screen
 * position (0, 1, 2). Each test changes tracker or camera fields, then draws through the editor
 * that Editor.CreateEditor finds for the tracker. Draw captures what the stub prints, one line per
 * control or DrawLine call. The tests then compare those lines, or the tracker fields that the
 * editor wrote back. The rig is rebuilt for every test, but Tools, Handles and GUI are static, so
 * each test sets the tool it needs and resets GUI.changed.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEditor;
using UnityEngine;
using Xunit;

// The stand-in's state is static, as Unity's is: the tests of this one class run one at a time.
public class HeadTrackingEditorTests
{
    /// <summary>
    /// Built fresh for every test, since xUnit creates a new instance of the class per test.
    /// </summary>
    readonly GameObject m_Rig = new GameObject();
    readonly GameObject m_Head = new GameObject();
    readonly Camera m_Camera;
    readonly HeadTracker m_Tracker;

    public HeadTrackingEditorTests()
    {
        m_Rig.transform.localPosition = new Vector3(10, 0, 0);
        m_Head.transform.parent = m_Rig.transform;
        m_Camera = m_Head.AddComponent<Camera>();
        m_Tracker = m_Head.AddComponent<HeadTracker>();
        m_Tracker.m_ScreenPosition = new Vector3(0, 1, 2);
        // GUI.changed is static and may still be set by a handle drag in an earlier test.
        GUI.changed = false;
    }

    /// <summary>
    /// A new editor is created on each call, so its OnEnable sees the fields as the test has just
    /// set them. Console.Out is restored in finally even when the draw throws, and blank lines are
    /// dropped, so the array holds only control lines.
    /// </summary>
    string[] Draw(bool inspector = true)
    {
        Editor editor = Editor.CreateEditor(m_Tracker);
        StringWriter screen = new StringWriter();
        TextWriter standardOutput = Console.Out;
        Console.SetOut(screen);
        try
        {
            if (inspector) editor.OnInspectorGUI();
            else editor.GetType().GetMethod("OnSceneGUI", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, null);
        }
        finally { Console.SetOut(standardOutput); }
        return screen.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
    }

    [Fact]
    public void InspectorDrawsTheFourSectionsWithTheTrackersValues()
    {
        m_Tracker.m_UseCameraClippingPlanes = false;
        m_Tracker.m_VRPNDeviceChannel = 2;
        Assert.Equal(new[] {
            "Virtual Screen Setting", "  Width: 1.6", "  Height: 0.9", "  Position: (0.00, 1.00, 2.00)",
            "  Orientation: (0.00, 0.00, 0.00)", "  Restrict Head: True",
            "Clip Planes", "  Use Camera's Clip Planes: False", "  Near Clip Planes: 0.3", "  Far Clip Planes: 1000",
            "Tracker Setting", "  Reorder Input Axis: False", "  Axis Reordering (disabled)",
            "    X: X (disabled)", "    Y: Y (disabled)", "    Z: Z (disabled)", "  Axis Scale: (1.00, 1.00, 1.00)",
            "VRPN Setting", "  Use VRPN: False", "  Server URL: localhost (disabled)",
            "  Devie Name: Tracker0 (disabled)", "  Device Channel: 2 (disabled)" }, Draw());
    }

    [Theory]
    [InlineData(true, "  Near Clip Planes: 0.5 (disabled)", 0.5f, 200f)]
    [InlineData(false, "  Near Clip Planes: 1", 1f, 50f)]
    public void CameraClipPlanesAreCopiedAndGreyedOnlyWhenInUse(bool useCamera, string nearLine, float near, float far)
    {
        m_Camera.nearClipPlane = 0.5f;
        m_Camera.farClipPlane = 200f;
        m_Tracker.m_UseCameraClippingPlanes = useCamera;
        m_Tracker.m_NearClipPlane = 1f;
        m_Tracker.m_FarClipPlane = 50f;
        // With the camera's planes in use, the camera's 0.5 and 200 are copied into the tracker
        // and the line is greyed. Otherwise the tracker keeps its own 1 and 50.
        Assert.Contains(nearLine, Draw());
        Assert.Equal((near, far), (m_Tracker.m_NearClipPlane, m_Tracker.m_FarClipPlane));
    }

    [Theory]
    [InlineData(true, "")]
    [InlineData(false, " (disabled)")]
    public void AxisReorderingAndVRPNFieldsAreGreyedWhileTurnedOff(bool on, string mark)
    {
        m_Tracker.m_TrackerReorderingFormat = new[] { "-Y", "X", "Z" };
        m_Tracker.m_ReorderingTrackInputAxis = on;
        m_Tracker.m_UseVRPNTracker = on;
        string[] screen = Draw();
        Assert.Equal(new[] { "    X: -Y" + mark, "    Y: X" + mark, "    Z: Z" + mark }, screen[13..16]);
        Assert.Equal("  Server URL: localhost" + mark, screen[19]);
    }

    [Fact]
    public void WarningShowsOnlyWhenTheCameraHasNoParent()
    {
        Assert.DoesNotContain(Draw(), line => line.StartsWith("Warning:"));
        m_Head.transform.parent = null;
        // The warning is checked as the final line printed.
        Assert.StartsWith("Warning: It is recommended to have a parent", Draw()[^1]);
    }

    [Fact]
    public void SceneHandlesStoreTheDraggedPositionAndOrientation()
    {
        Tools.current = Tool.View;
        Handles.draggedPosition = new Vector3(5, 5, 5);
        Draw(false);
        // Under the View tool the stored position is untouched.
        Assert.Equal("(0.00, 1.00, 2.00)", m_Tracker.m_ScreenPosition.ToString());

        Tools.current = Tool.Move;
        Draw(false);
        // The drag set under View is still pending at this Move draw. Its world point (5, 5, 5),
        // less the rig's (10, 0, 0), is stored as the parent-local (-5, 5, 5).
        Assert.Equal("(-5.00, 5.00, 5.00)", m_Tracker.m_ScreenPosition.ToString());

        m_Head.transform.parent = null;
        Handles.draggedPosition = new Vector3(1, 1, 1);
        Draw(false);
        // With the head unparented, the stored position stays as it was.
        Assert.Equal("(-5.00, 5.00, 5.00)", m_Tracker.m_ScreenPosition.ToString());
        m_Head.transform.parent = m_Rig.transform;

        Tools.current = Tool.Rotate;
        Handles.draggedRotation = Quaternion.Euler(new Vector3(10, -90, 20));
        Draw(false);
        // The -90 yaw reads back as 270 because eulerAngles wraps angles into 0 to 360.
        Assert.Equal("(10.00, 270.00, 20.00)", m_Tracker.m_ScreenOrientation.ToString());
    }

    [Fact]
    public void SceneOutlineJoinsTheScreensCornersInYellow()
    {
        Tools.current = Tool.View;
        // A 90 degree yaw turns the screen's width onto the Z axis. The corners therefore sit at z
        // = 2 ± 0.8 and y = 1 ± 0.45, all at the rig's x = 10.
        m_Tracker.m_ScreenOrientation = new Vector3(0, 90, 0);
        string yellow = Color.yellow.ToString();
        Assert.Equal(new[] {
            $"DrawLine (10.00, 1.45, 2.80) (10.00, 1.45, 1.20) {yellow}",
            $"DrawLine (10.00, 1.45, 1.20) (10.00, 0.55, 1.20) {yellow}",
            $"DrawLine (10.00, 0.55, 1.20) (10.00, 0.55, 2.80) {yellow}",
            $"DrawLine (10.00, 0.55, 2.80) (10.00, 1.45, 2.80) {yellow}" }, Draw(false));
    }
}
