/*
 * Initializes the ad SDK, preloads an ad and keeps this object across scene loads.
 */
using UnityEngine;

public class DontdestroyOnland : MonoBehaviour
{

    private void Awake()
    {
        Together.TGSDK.Initialize("YOUR_TGSDK_APP_ID");
        Together.TGSDK.PreloadAd();
    }
    void Start()
    {
        DontDestroyOnLoad(this);
    }

    void Update()
    {
        
    }
    
}
