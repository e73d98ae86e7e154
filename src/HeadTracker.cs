using UnityEngine;

////////////////////////////////////////////////////////////////////////////
// -------------------------------------------------------------------
///	@file	HeadTracker.cs
///	@brief	Head tracking camera component, inspected by HeadTrackingEditor
/// -------------------------------------------------------------------
////////////////////////////////////////////////////////////////////////////

public class HeadTracker : MonoBehaviour
{
    // Virtual SCREEN PROPERTIES, in units; position and orientation are relative to the camera's parent
    public float    m_ScreenWidth       = 1.6f;
    public float    m_ScreenHeight      = 0.9f;
    public Vector3  m_ScreenPosition    = Vector3.zero;
    public Vector3  m_ScreenOrientation = Vector3.zero;
    public bool     m_RestrictHead      = true;

    // clipping planes
    public bool     m_UseCameraClippingPlanes = true;
    public float    m_NearClipPlane     = 0.3f;
    public float    m_FarClipPlane      = 1000f;

    // tracker Properties; a '-' prefix in the reordering format inverts that axis, e.g. "-Y"
    public Vector3  m_TrackerAxisScale  = new Vector3(1, 1, 1);
    public string[] m_TrackerReorderingFormat = { "X", "Y", "Z" };
    public bool     m_ReorderingTrackInputAxis = false;

    // VRPN Properties
    public bool     m_UseVRPNTracker    = false;
    public string   m_VRPNServerURL     = "localhost";
    public string   m_VRPNDevieName     = "Tracker0";
    public int      m_VRPNDeviceChannel = 0;

    // screen extents, centred on the screen's origin
    public float    m_OriginalLeft;
    public float    m_OriginalRight;
    public float    m_OriginalTop;
    public float    m_OriginalBottom;

    public void RecalculateExtent()
    {
        m_OriginalLeft   = -m_ScreenWidth / 2;
        m_OriginalRight  =  m_ScreenWidth / 2;
        m_OriginalTop    =  m_ScreenHeight / 2;
        m_OriginalBottom = -m_ScreenHeight / 2;
    }

    // The screen's frame in world space: at its position in the parent, turned by its orientation.
    public void RecalculateScreenMatrix(ref Matrix4x4 screenMatrix)
    {
        Vector3 position = Vector3.zero;
        if(transform.parent != null)
            position = transform.parent.TransformPoint(m_ScreenPosition);
        screenMatrix = Matrix4x4.TRS(position, Quaternion.Euler(m_ScreenOrientation), new Vector3(1, 1, 1));
    }
}
