using UnityEngine;

public class AnimateBackground : MonoBehaviour
{
    // Start is called before the first frame update

    GameObject Quad;
    void Start()
    {
        Quad = GameObject.Find("Quad");
    }

    // Update is called once per frame
    void Update()
    {
        // Edge length swings between 10 and 30 at two units per second; wire thickness swings
        // between 0 and 0.5.
        Quad.GetComponent<Renderer>().material.SetFloat("_TessellationEdgeLength", Mathf.PingPong(Time.time * 2, 20) + 10f);
        Quad.GetComponent<Renderer>().material.SetFloat("_WireframeThickness", Mathf.PingPong(Time.time, 0.5f));
    }
}
