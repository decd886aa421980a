/*
 * Resizes and repositions the main orthographic camera once at start to suit the screen's aspect
 * ratio.
 */
using UnityEngine;

public class BasicCameraManager : MonoBehaviour
{
    public bool maintainWidth = true;
    [Range(-1f, 1f)]
    public int adaptPosition;

    float defaultWidth, defaultHeight;

    Vector3 CameraPos;


    void Start()
    {
        CameraPos = Camera.main.transform.position;
        defaultHeight = 5;
        defaultWidth = 2.368421f;
        
        if(maintainWidth) 
        {
            // Dividing by aspect keeps the visible half-width at defaultWidth. For example, aspect
            // 0.5 gives orthographicSize 4.736842.
            Camera.main.orthographicSize = defaultWidth / Camera.main.aspect;
            // adaptPosition scales the height change. With size 4.736842, a value of 1 raises the
            // camera by about 0.263, -1 lowers it and 0 leaves it.
            Camera.main.transform.position = new Vector3(CameraPos.x, CameraPos.y + adaptPosition * (defaultHeight - Camera.main.orthographicSize), CameraPos.z);

        } else {
            // The size stays as set, and the camera shifts sideways by the width difference
            // instead.
            Camera.main.transform.position = new Vector3(CameraPos.x + adaptPosition * (defaultWidth - Camera.main.orthographicSize * Camera.main.aspect), CameraPos.y, CameraPos.z);
        }
    }


}
