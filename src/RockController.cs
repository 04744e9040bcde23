/*
 * Spawns, spins and removes the rock obstacles. AddRock places a random rock prefab near an
 * offset, and Start gives each rock a random scale and spin. Each rock destroys itself once it is
 * KillElevation above the player, or during a short window opened by DestroyAllRocks. Static
 * fields share that window and a running count across all rocks.
 */
using UnityEngine;

public class RockController : MonoBehaviour
{
    public float KillElevation = 400.0f;

    private float spinSpeed;
    private Vector3 spin = new Vector3(0, 0, 0);
    private GameObject player;

    // Use this for initialization
    void Start()
    {
        player = GameObject.FindWithTag("Player");
        spin = Random.insideUnitSphere;
        spinSpeed = Random.Range(0f, 20);
        // Each axis scale stays within 15 of the previous one, starting from a base of 20 to 60.
        float scale = Random.Range(20f, 60);
        float scale2 = Random.Range(scale - 15, scale + 15);
        float scale3 = Random.Range(scale2 - 15, scale2 + 15);
        Vector3 final = new Vector3(scale, scale2, scale3);

        // The integer Range(1, 8) returns 1 to 7, so 3 of 7 outcomes shrink the rock by a factor
        // of 1 to 4.
        if (4 < Random.Range(1, 8))
        {
            final = final / Random.Range(1f, 4f);
        }
        gameObject.transform.localScale = final;
        if (final.magnitude <= 40)
        {
            // Smaller rocks spin faster: a scale magnitude of 30 multiplies the spin speed by (40
            // - 30) / 2 = 5.
            spinSpeed *= ((40 - final.magnitude) / 2);
        }
    }

    // Update is called once per frame. AKA YOU'RE DEAD
    static float euthinasiaTimer = 0;
    static bool euthinasia = false;

    void Update()
    {
        // DestroyAllRocks opens a 0.1 second window; every rock's Update destroys itself while it
        // is open, and the first Update after it closes resets the flag.
        if (euthinasiaTimer > 0 && euthinasiaTimer < Time.time)
        {
            euthinasiaTimer = 0;
            euthinasia = false;
        }

        if (euthinasia)
        {
            DestroyRock(gameObject);
        }


        if (player)
        {
            // Rocks more than KillElevation above the player are removed.
            if (player.transform.position.y + KillElevation < gameObject.transform.position.y)
            {
                DestroyRock(gameObject);

            }
        }


    }

    void FixedUpdate()
    {
        gameObject.transform.Rotate(spin * spinSpeed * Time.deltaTime);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            LevelController.PlayerHitRocks();
        }
    }

    static int RockCount = 0;

    public static void DestroyAllRocks()
    {
        euthinasia = true;
        euthinasiaTimer = Time.time + .1f;
    }
    public static GameObject AddRock()
    {
        return AddRock(new Vector3(0, 0, 0));
    }

    public static GameObject AddRock(Vector3 SpawnOffset)
    {
        float range = Random.Range(0f, 50f);
        // Rocks spawn within a sphere around SpawnOffset whose radius is itself random, from 0 to
        // 50.
        Vector3 pos = (Random.insideUnitSphere * range) + SpawnOffset;
        GameObject tmpRock;
        // The integer Range(1, 4) returns 1 to 3, selecting prefabs "rock1" to "rock3".
        tmpRock = Object.Instantiate(Resources.Load("rock" + Random.Range(1, 4)), pos, Random.rotation) as GameObject;
        RockCount++;
        return tmpRock;
    }

    public static void DestroyRock(GameObject rock)
    {
        Object.Destroy(rock);
        RockCount--;
    }
}
