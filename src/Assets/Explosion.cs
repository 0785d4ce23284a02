using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Explosion : MonoBehaviour
{
    // Start is called before the first frame update
    public GameObject Quad;
    public GameObject DisplayScore;
    public float cubeSize = .2f;
    public int cubesInRow = 5;
    public float explosionForce = 50f;
    public float explosionRadius = 4f;
    public float explosionUpward = .4f;
    float cubesPivotDistance;
    Vector3 cubesPivot;

    public Material Mat;
    AudioSource Audio;
    void Start()
    {

    }

    public void Initiate()
    {
        // use this value to create pivot vector)
        cubesPivotDistance = cubeSize * cubesInRow / 2;
        cubesPivot = new Vector3(cubesPivotDistance, cubesPivotDistance, cubesPivotDistance);
        DisplayScore.SetActive(true);
        Audio = Quad.GetComponent<AudioSource>();
        Audio.time = 0;
        Audio.Play();
        // The sound stops one second of DSP time after it starts.
        Audio.SetScheduledEndTime(AudioSettings.dspTime + 1);
        explode();
        // Two seconds later, Remove deletes every object named PopParticles, including pieces from
        // any other explosion still in flight.
        StartCoroutine(Remove());
    }
    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator Remove()
    {
        yield return new WaitForSeconds(2f);

        GameObject[] obj = FindObjectsOfType<GameObject>();

        foreach (GameObject go in obj)
        {
            if (go.name == "PopParticles")
            {
                DestroyImmediate(go);
            }
        }
        DisplayScore.SetActive(false);
    }

    // call this method to make a cube piece explode
    public void explode()
    {
        // make pieces of cube
        for (int x = 0; x < cubesInRow; x++)
        {
            for (int y = 0; y < cubesInRow; y++)
            {
                for (int z = 0; z < cubesInRow; z++)
                {
                    // This makes cubesInRow cubed pieces; the default of 5 gives 125.
                    createPiece(x, y, z);
                }
            }
        }

        // calculate explosion force, position, radius and add it to near cubes
        Vector3 explosionPos = Quad.transform.position;
        // Only objects with a 3D Collider and a Rigidbody inside the radius are pushed, and that
        // includes the pieces just created.
        Collider[] colliders = Physics.OverlapSphere(explosionPos, explosionRadius);
        foreach (Collider hit in colliders)
        {
            Rigidbody rb = hit.GetComponent<Rigidbody>();

            if (rb != null)
                rb.AddExplosionForce(explosionForce, explosionPos, explosionRadius, explosionUpward);
        }
    }

    void createPiece(int x, int y, int z)
    {

        // create piece
        GameObject piece = GameObject.CreatePrimitive(PrimitiveType.Cube);
        // Remove finds pieces by this exact name, so the two strings must stay the same.
        piece.name = "PopParticles";
        piece.GetComponent<Renderer>().sharedMaterial = Mat;

        // set piece position and scale
        piece.transform.position = Quad.transform.position + new Vector3(cubeSize * x, cubeSize * y, cubeSize * z) - cubesPivot;
        // Pieces are flattened to 0.01 deep on z.
        piece.transform.localScale = new Vector3(cubeSize, cubeSize, .01f);

        // add rigidbody and set mass
        piece.AddComponent<Rigidbody>();
        // Mass follows piece size, which is 0.2 by default.
        piece.GetComponent<Rigidbody>().mass = cubeSize;
    }
}
