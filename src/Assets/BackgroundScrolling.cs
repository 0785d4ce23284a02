using UnityEngine;

public class BackgroundScrolling : MonoBehaviour
{
    // Start is called before the first frame update
    private float scrollspeed = -1.15f;
    Rigidbody2D Rgbd;
    void Start()
    {
        Debug.Log("Background");
        Rgbd = gameObject.GetComponent<Rigidbody2D>();
        // Velocity is set only here, so the scroll speed is fixed when the object starts.
        Rgbd.velocity = new Vector2(0, scrollspeed);
    }

    // Update is called once per frame
    void Update()
    {


    }


}
