/*
 * Controls the camera's orthographic size and its parent's position and rotation. Update zooms
 * with the mouse wheel unless the Map object is on layer 2 or the menu reports UI hover. For 1.2
 * durations after LoadAnim, it poses the parent and sets the size from the Min and Max fields.
 */
using UnityEngine;

public class zoom : MonoBehaviour
{
    public HoverListener MenuHoverListener;
    Camera MyCamera;

    public float duration = 1f;

    public float startTime = -10;

    public float PosXMin = 13.1f;
    public float PosXMax;

    public float PosYMin = 12.3f;
    public float PosYMax = 20.04f;

    public float PosZMin = 22.5f;
    public float PosZMax = 1100f;

    public float RotateXMin = 15f;
    public float RotateXMax;

    public float RotateYMin = 2.5f;
    public float RotateYMax = 0f;

    public float RotateZMin = -15f;
    public float RotateZMax = 0f;

    public float ZoomMax;


    void Start()
    {
        MyCamera = this.GetComponent<Camera>();
        MenuHoverListener = GameObject.Find("MenuCanvas").GetComponent<HoverListener>();
    }

    void Update()
    {
        if (GameObject.Find("Map").gameObject.layer != 2 && !MenuHoverListener.isUIOverride)
        {
            Zoom();
        }

        // startTime starts at -10, so t stays far above 1.2 until LoadAnim runs. With duration 1,
        // SmoothStep is used only for t below 0.01, where it gives values near the Min fields and
        // size 30. From then until t reaches 1.2, the Max pose and ZoomMax are set every frame,
        // overriding wheel zoom.
        float t = (Time.time - startTime) / duration;
        if (t < 0.01f)
        {
            MyCamera.transform.parent.gameObject.transform.position = new Vector3(
                    Mathf.SmoothStep(PosXMin, PosXMax, t),
                    Mathf.SmoothStep(PosYMin, PosYMax, t),
                    Mathf.SmoothStep(PosZMin, PosZMax, t)
                  );
            MyCamera.transform.parent.transform.rotation =
                 Quaternion.Euler(Mathf.SmoothStep(RotateXMin, RotateXMax, t),
                                 Mathf.SmoothStep(RotateYMin, RotateYMax, t),
                                 Mathf.SmoothStep(RotateZMin, RotateZMax, t)
                    );
            MyCamera.orthographicSize = Mathf.SmoothStep(30, ZoomMax, t);
        }
        else if (t < 1.2f)
        {
            MyCamera.transform.parent.gameObject.transform.position = new Vector3(PosXMax, PosYMax, PosZMax);
            MyCamera.transform.parent.transform.rotation =
                 Quaternion.Euler(RotateXMax, RotateYMax, RotateZMax);
            MyCamera.orthographicSize = ZoomMax;

        }
    }

    public void Zoom()
    {
        // Each bound is checked before the step, so a size can pass it once, e.g. 19.5 scrolled
        // out by a 0.1 tick becomes 20.5.
        if (MyCamera.orthographicSize < 20 && Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            MyCamera.orthographicSize -= Input.GetAxis("Mouse ScrollWheel") * 10;
        }
        if (MyCamera.orthographicSize > 6 && Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            MyCamera.orthographicSize -= Input.GetAxis("Mouse ScrollWheel") * 10;
        }


    }

    public void SetZoom(float size)
    {
        MyCamera.orthographicSize = size;
    }

    public void LoadAnim(int mapSize)
    {
        startTime = Time.time;
        // Float division, e.g. mapSize 20 gives 20 / 3 + 2, about 8.67.
        ZoomMax = mapSize / 3f + 2f;

    }

}
