/*
 * Triggers the camera animator's "shake" state when shake is called.
 */
using UnityEngine;

public class Shake : MonoBehaviour
{
    public Animator camAnim;

    public void shake(){
        camAnim.SetTrigger("shake");
    }

}
