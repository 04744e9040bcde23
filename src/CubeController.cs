using UnityEngine;

/// <summary>
/// A cube of the start box; the level spawns them and clears them all when the fall begins.
/// </summary>
public class CubeController : MonoBehaviour
{
    static float euthinasiaTimer = 0;
    static bool euthinasia = false;

    public static GameObject AddCube(Vector3 position)
    {
        return Object.Instantiate(Resources.Load("Cube"), position, Quaternion.identity) as GameObject;
    }

    /// <summary>
    /// The flag lasts 0.1 seconds, and every cube updating in that window destroys itself.
    /// </summary>
    public static void DestroyAll()
    {
        euthinasia = true;
        euthinasiaTimer = Time.time + .1f;
    }

    void Update()
    {
        if (euthinasiaTimer > 0 && euthinasiaTimer < Time.time)
        {
            euthinasiaTimer = 0;
            euthinasia = false;
        }
        if (euthinasia)
        {
            Destroy(gameObject);
        }
    }
}
