/*
 * Custom Unity Inspector and Scene view tooling for a HeadTracker component. OnEnable binds
 * serialized properties by field name and builds the labels and tooltips once. OnInspectorGUI
 * draws four indented sections between serializedObject.Update and ApplyModifiedProperties, and
 * greys out dependent fields according to their toggles. OnSceneGUI lets the Move and Rotate tools
 * edit the virtual screen's pose relative to the tracker's parent. It then has the tracker
 * recompute its screen matrix and extent, and DrawScreen outlines the screen rectangle in yellow.
 */
using UnityEngine;
using UnityEditor;

////////////////////////////////////////////////////////////////////////////
// -------------------------------------------------------------------
///	@file	HeadTrackingEditor.cs
///	@brief	Custom Inspector for HeadTracker 
/// -------------------------------------------------------------------
/// @brief - Custom Inspector for HeadTracker 
/// 
////////////////////////////////////////////////////////////////////////////

[CustomEditor(typeof(HeadTracker))]
public class HeadTrackingEditor : Editor
{
    // Virtual SCREEN PROPERTIES
    SerializedProperty  m_ScreenWidth;
    SerializedProperty  m_ScreenHeight;
    SerializedProperty  m_ScreenPosition;
    SerializedProperty  m_ScreenOrientation;
    SerializedProperty  m_RestrictHead;

    // clipping planes
    SerializedProperty  m_UseCameraClipPlanes;
    SerializedProperty  m_NearClipPlane;
    SerializedProperty  m_FarClipPlane;

    // tracker Properties
    SerializedProperty  m_TrackerAxisScale;
    SerializedProperty  m_TrackerAxisReorderingFormat;
    SerializedProperty  m_ReorderingTrackInputAxis;

    // VRPN Properties
    SerializedProperty  m_UseVRPNTracker;
    SerializedProperty  m_VRPNServerURL;
    /// <summary>
    /// The misspelled name is kept as it stands because FindProperty matches the serialized field
    /// name exactly and returns null when no field has that name.
    /// </summary>
    SerializedProperty  m_VRPNDevieName;
    SerializedProperty  m_VRPNDeviceChannel;



    // Virtual SCREEN PROPERTIES
    GUIContent m_ScreenLabel;
    GUIContent m_ScreenWidthUI;
    GUIContent m_ScreenHeightUI;
    GUIContent m_ScreenPositionUI;
    GUIContent m_ScreenOrientationUI;
    GUIContent m_RestrictHeadUI;

    // clipping planes
    GUIContent m_ClipPlanesLabel;
    GUIContent m_UseCameraClipPlanesUI;
    GUIContent m_NearClipPlaneUI;
    GUIContent m_FarClipPlaneUI;

    // tracker Properties
    GUIContent m_TrackerLabel;
    GUIContent m_TrackerAxisScaleUI;
    GUIContent m_TrackerAxisReorderingUI;
    /// <summary>
    /// These three sub-labels go to MultiPropertyField, which draws one field per label over
    /// consecutive properties, so the array's length sets how many fields appear.
    /// </summary>
    GUIContent[] m_TrackerAxisReorderingSubUI; 
    GUIContent m_ReorderingTrackInputAxisUI; 

    // VRPN Properties
    GUIContent m_VRPNLabel;
    GUIContent m_UseVRPNTrackerUI;
    GUIContent m_VRPNServerURLUI;
    GUIContent m_VRPNDevieNameUI;
    GUIContent m_VRPNDeviceChannelUI;

    // Use this for initialization
    public void OnEnable()
    {
	    // VRPN Properties
	    m_UseVRPNTracker    = serializedObject.FindProperty("m_UseVRPNTracker");
	    m_VRPNServerURL		= serializedObject.FindProperty("m_VRPNServerURL");
	    m_VRPNDevieName		= serializedObject.FindProperty("m_VRPNDevieName");
	    m_VRPNDeviceChannel = serializedObject.FindProperty("m_VRPNDeviceChannel");
    	
	    // tracker Properties
	    m_TrackerAxisScale					= serializedObject.FindProperty("m_TrackerAxisScale");
	    // The serialized field is looked up as "m_TrackerReorderingFormat", which differs from
	    // this editor field's name, so renaming either side must keep the string in step.
	    m_TrackerAxisReorderingFormat		= serializedObject.FindProperty("m_TrackerReorderingFormat");
        m_ReorderingTrackInputAxis			= serializedObject.FindProperty("m_ReorderingTrackInputAxis");

	    // Virtual SCREEN PROPERTIES
	    m_ScreenWidth		= serializedObject.FindProperty("m_ScreenWidth");
        m_ScreenHeight		= serializedObject.FindProperty("m_ScreenHeight");
	    m_ScreenPosition	= serializedObject.FindProperty("m_ScreenPosition");
	    m_ScreenOrientation = serializedObject.FindProperty("m_ScreenOrientation");
        m_RestrictHead		= serializedObject.FindProperty("m_RestrictHead");
        // The serialized name here is "m_UseCameraClippingPlanes", not the name of the editor
        // field that holds it.
        m_UseCameraClipPlanes   = serializedObject.FindProperty("m_UseCameraClippingPlanes");
        m_NearClipPlane     = serializedObject.FindProperty("m_NearClipPlane");
        m_FarClipPlane      = serializedObject.FindProperty("m_FarClipPlane");


	    // Labels and OtherProperties
	    m_ScreenLabel			= new GUIContent("Virtual Screen Setting","Property to define the virtual screen");
        m_ScreenWidthUI		    = new GUIContent("Width", "Width in Unit");
        m_ScreenHeightUI		= new GUIContent("Height", "Height in Unit");
        m_ScreenPositionUI		= new GUIContent("Position", "Position relative to the parent of the virtual screen");
	    m_ScreenOrientationUI	= new GUIContent("Orientation", "Orientation relative to the parent of the virtual screen");
        m_RestrictHeadUI		= new GUIContent("Restrict Head", "Restrict the head position to prevent it to go beyond the screen window. e.g. Z value cannot be negative");
        m_ClipPlanesLabel			= new GUIContent("Clip Planes", "Near and Far clip planes used in calculating frustum");
        m_UseCameraClipPlanesUI		= new GUIContent("Use Camera's Clip Planes", "Use the value of Camera's clip planes");
        m_NearClipPlaneUI			=new GUIContent("Near Clip Planes");
        m_FarClipPlaneUI			= new GUIContent("Far Clip Planes");



        m_TrackerLabel				= new GUIContent("Tracker Setting");
										   
	    m_TrackerAxisScaleUI			= new GUIContent("Axis Scale", "Scales the tracker's input data");
	    m_TrackerAxisReorderingUI		= new GUIContent("Axis Reordering", "Scales the tracker's input data");
	    m_TrackerAxisReorderingSubUI	= new GUIContent[]{
		    new GUIContent("X"),
		    new GUIContent("Y"),
		    new GUIContent("Z"),
	    };
        m_ReorderingTrackInputAxisUI	    = new GUIContent("Reorder Input Axis", "Reorder the Axis from the input into Unity's axis. put a '-' prefix to indicate a inverted axis value. e.g. '-Y'");

	    m_VRPNLabel							= new GUIContent("VRPN Setting");
	    m_UseVRPNTrackerUI					= new GUIContent("Use VRPN", "Use VRPN to acquire tracker's input data.");
	    m_VRPNServerURLUI					= new GUIContent("Server URL", "VRPN server URL");
	    m_VRPNDevieNameUI					= new GUIContent("Devie Name", "VRPN device name");
	    m_VRPNDeviceChannelUI				= new GUIContent("Device Channel", "Channel of the device to connect");
    }

    public override void OnInspectorGUI()
    {
        HeadTracker tracker = target as HeadTracker;
        // Update pulls the target's current values into serializedObject before drawing, and
        // ApplyModifiedProperties at the end writes the edits back, so all changes made in one
        // pass are applied together.
        serializedObject.Update();
        EditorGUILayout.LabelField(m_ScreenLabel, EditorStyles.boldLabel);
        
        EditorGUI.indentLevel++;
        
        EditorGUILayout.PropertyField(m_ScreenWidth, m_ScreenWidthUI);
        EditorGUILayout.PropertyField(m_ScreenHeight, m_ScreenHeightUI);
        EditorGUILayout.PropertyField(m_ScreenPosition, m_ScreenPositionUI);
        EditorGUILayout.PropertyField(m_ScreenOrientation, m_ScreenOrientationUI);
        EditorGUILayout.PropertyField(m_RestrictHead, m_RestrictHeadUI);

        EditorGUI.indentLevel--;
        EditorGUILayout.LabelField(m_ClipPlanesLabel, EditorStyles.boldLabel);

        EditorGUI.indentLevel++;
        EditorGUILayout.PropertyField(m_UseCameraClipPlanes, m_UseCameraClipPlanesUI);
        // While the toggle is on, the near and far fields are disabled. On every Inspector pass
        // their values are overwritten from the Camera on the tracker's GameObject, so the stored
        // planes follow that camera.
        EditorGUI.BeginDisabledGroup(m_UseCameraClipPlanes.boolValue);
        if(m_UseCameraClipPlanes.boolValue)
        {
            m_NearClipPlane.floatValue = tracker.GetComponent<Camera>().nearClipPlane;
            m_FarClipPlane.floatValue = tracker.GetComponent<Camera>().farClipPlane;
        }
        EditorGUILayout.PropertyField(m_NearClipPlane, m_NearClipPlaneUI);
        EditorGUILayout.PropertyField(m_FarClipPlane, m_FarClipPlaneUI);

        EditorGUI.EndDisabledGroup();
        EditorGUI.indentLevel--;

        EditorGUILayout.LabelField(m_TrackerLabel, EditorStyles.boldLabel);

        EditorGUI.indentLevel++;
        EditorGUILayout.PropertyField(m_ReorderingTrackInputAxis, m_ReorderingTrackInputAxisUI);
	    // The X/Y/Z reordering fields are editable only while the reorder toggle is on.
	    EditorGUI.BeginDisabledGroup(m_ReorderingTrackInputAxis.boolValue == false);
	    EditorGUILayout.BeginHorizontal();
		    // Copy leaves the cached property unmoved. NextVisible(true) steps into the format
		    // property's first child, and NextVisible(false) then moves to that child's next
		    // sibling, so the X/Y/Z fields start at the second child.
		    SerializedProperty reorderingProperty = m_TrackerAxisReorderingFormat.Copy();
		    reorderingProperty.NextVisible(true);
		    reorderingProperty.NextVisible(false);
		    // Reserves a single-line rect with room for a prefix label, which MultiPropertyField
		    // fills with the label and its three sub-fields.
		    Rect controlRect = EditorGUILayout.GetControlRect(true);
		    EditorGUI.MultiPropertyField(controlRect, m_TrackerAxisReorderingSubUI, reorderingProperty, m_TrackerAxisReorderingUI);
	    EditorGUILayout.EndHorizontal();
	    EditorGUI.EndDisabledGroup();

	    EditorGUILayout.PropertyField(m_TrackerAxisScale, m_TrackerAxisScaleUI);
        EditorGUI.indentLevel--;
        

        EditorGUILayout.LabelField(m_VRPNLabel, EditorStyles.boldLabel);
	    EditorGUI.indentLevel++;
	    EditorGUILayout.PropertyField(m_UseVRPNTracker, m_UseVRPNTrackerUI);

	    EditorGUI.BeginDisabledGroup(!m_UseVRPNTracker.boolValue);
	    EditorGUILayout.PropertyField(m_VRPNServerURL, m_VRPNServerURLUI);
	    EditorGUILayout.PropertyField(m_VRPNDevieName, m_VRPNDevieNameUI);
	    EditorGUILayout.PropertyField(m_VRPNDeviceChannel, m_VRPNDeviceChannelUI);
	    EditorGUI.EndDisabledGroup();
	    EditorGUI.indentLevel--;
	    
        // OnSceneGUI places and edits the screen relative to the parent transform. Without a
        // parent the handle sits at the world origin and Move edits are not stored, hence this
        // warning.
        if(tracker.transform.parent == null)
        {
            EditorGUILayout.HelpBox("It is recommended to have a parent transform/game object for the camera contains a head tracking component to ensure correct behavior.", MessageType.Warning);
        }
        serializedObject.ApplyModifiedProperties();
    }

    void OnSceneGUI()
    {
        HeadTracker tracker = target as HeadTracker;
        // With no parent the handle stays at the world origin. Otherwise m_ScreenPosition is
        // treated as a point in the parent's local space and converted to world space.
        Vector3 position = Vector3.zero;
        if(tracker.transform.parent != null)
        position = tracker.transform.parent.TransformPoint(tracker.m_ScreenPosition);

       
       switch(Tools.current)
       {
            case Tool.Move: 
                // The move handle is drawn in the screen's own orientation, so its axes line up
                // with the virtual screen.
                position = Handles.PositionHandle(position, Quaternion.Euler(tracker.m_ScreenOrientation));
                if (GUI.changed && tracker.transform.parent != null)
                {
                    // GUI.changed is set when the handle was dragged during this event, so the
                    // stored value is only written then, and only when there is a parent to be
                    // relative to.
                    tracker.m_ScreenPosition = tracker.transform.parent.InverseTransformPoint(position);
                }
            break;

            case Tool.Rotate:
                // The handle's result is stored straight back as Euler angles. Unity reports these
                // in the 0 to 360 range, so an orientation entered as -90 comes back as 270 after
                // a drag. Unlike Move, this is written even when there is no parent.
                Quaternion rot = Handles.RotationHandle(Quaternion.Euler(tracker.m_ScreenOrientation), position);
                if (GUI.changed) {
                    tracker.m_ScreenOrientation = rot.eulerAngles;
                }
            break;
            default:
            break;
       }

        /// Calculate
        Matrix4x4 screenMatrix = Matrix4x4.zero;
        tracker.RecalculateScreenMatrix(ref screenMatrix);
        tracker.RecalculateExtent();
        DrawScreen(screenMatrix, Color.yellow);
        
    }


    /// <summary>
    /// Builds the four screen corners in the z = 0 plane from the tracker's left, right, top and
    /// bottom edges, maps each through the matrix, and joins them into a closed outline. For
    /// example, with left -1, right 1, top 0.5, bottom -0.5 and an identity matrix, it draws a 2 by
    /// 1 rectangle centred on the origin.
    /// </summary>
    private void DrawScreen(Matrix4x4 matrix, Color color) {
        HeadTracker tracker = target as HeadTracker;

        float left		= tracker.m_OriginalLeft;
        float right		= tracker.m_OriginalRight;
        float top		= tracker.m_OriginalTop;
        float bottom	= tracker.m_OriginalBottom;


        Vector3 vertTopLeft		= new Vector3(left,	 top);
        Vector3 vertTopRight	= new Vector3(right, top);
        Vector3 vertBotLeft		= new Vector3(left,  bottom);
        Vector3 vertBotRight	= new Vector3(right, bottom);

        

        // MultiplyPoint applies the full 4x4 transform including the projective divide, so the
        // corners end up in world space when the matrix maps screen space to world.
        vertTopLeft   = matrix.MultiplyPoint(vertTopLeft);
        vertTopRight  = matrix.MultiplyPoint(vertTopRight);
        vertBotLeft   = matrix.MultiplyPoint(vertBotLeft);
        vertBotRight  = matrix.MultiplyPoint(vertBotRight);

        // Handles.color stays set after this call, so later handle drawing in the same event also
        // uses this colour.
        Handles.color = color;
        // Lines are drawn in the order top-left, top-right, bottom-right, bottom-left and back,
        // which closes the rectangle.
        Handles.DrawLine(vertTopLeft, vertTopRight);
        Handles.DrawLine(vertTopRight, vertBotRight);
        Handles.DrawLine(vertBotRight, vertBotLeft);
        Handles.DrawLine(vertBotLeft, vertTopLeft);
    }
}
