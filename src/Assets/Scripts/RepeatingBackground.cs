using UnityEngine;

public class RepeatingBackground : MonoBehaviour
{
    private BoxCollider2D groundCollider;
    private float groundVerticalLength;

    // Use this for initialization
    private void Start()
    {
        groundCollider = gameObject.GetComponent<BoxCollider2D>();
        // size.y is the collider's local height, not multiplied by the transform's scale.
        groundVerticalLength = groundCollider.size.y;
    }

    // Update is called once per frame
    private void Update()
    {
        Debug.Log("groundVerticalLength"+ groundVerticalLength);
        Debug.Log("transform"+ transform.position.y);
        // Once this tile sinks more than two heights below the origin it jumps up five heights;
        // with height 10, below -20 it moves up 50.
        if (transform.position.y < -groundVerticalLength * 2)
        {
            Debug.Log("Inside");
            // calculate the offset five ground lengths up from this one
            Vector2 groundOffSet = new Vector2(0, groundVerticalLength * 5);
            // Move this ground to that position
            transform.position = (Vector2)transform.position + groundOffSet;
        }
    }
}
