using UnityEngine;

public class selfRotation : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Turns 0.6 degrees per frame, so spin depends on frame rate: about 36 degrees per second
        // at 60 fps.
        transform.Rotate(new Vector3(0, 0, 0.6f));
    }
}
