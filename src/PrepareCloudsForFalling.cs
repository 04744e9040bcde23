/*
 * Turns on elevation-based cloud removal and spawns 300 falling wooden clouds when the player
 * enters this trigger. A static flag makes this happen once across all instances unless forced.
 */
using UnityEngine;

public class PrepareCloudsForFalling : MonoBehaviour
{

    
    static bool cloudsReady = false;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            MakeCloudsReady();
        }
    }

    public static void MakeCloudsReady(bool force = false)
    {
        if (force || !cloudsReady)
        {
            WoodenClouds.killCloudsByElev = true;
            // The flag is set only after the loop, so a forced call always spawns another 300.
            for (int i = 0; i < 300; i++)
            {
                Object.Instantiate(Resources.Load("WoodenCloudFalling"));
            }
            cloudsReady = true;
        }
    }

    public static bool CloudsReady
    {
        get { return cloudsReady; }
    }
}
