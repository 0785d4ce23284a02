/*
 * On its first 2D collision only, asks RasaTest on Main Camera to pick a target if the other
 * object is a spawned text clone.
 */
using UnityEngine;

public class CollisionScript : MonoBehaviour
{
    bool Once = true;
    void OnCollisionEnter2D(Collision2D collision)
    {

        if (Once)
        {
            if (collision.gameObject.name.Contains("Text(Clone)"))
            {
                GameObject.Find("Main Camera").GetComponent<RasaTest>().SelectRandomIntents();

            }
            Once = false;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
