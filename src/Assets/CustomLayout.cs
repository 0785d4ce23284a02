using UnityEngine;

public class CustomLayout : MonoBehaviour
{
    // Start is called before the first frame update
    RectTransform rt;
    void Start()
    {
        rt = GetComponent<RectTransform>();
        DisplayWorldCorners();

    }
     void DisplayWorldCorners()
    {
        // GetWorldCorners fills exactly four entries, clockwise from bottom-left, so the array
        // must hold four.
        Vector3[] worldCorners = new Vector3[4];
        rt.GetWorldCorners(worldCorners);
        Debug.Log("World Corners");
        for(int k = 0;k< 4; k++)
        {
            
            Debug.Log("World Corner " + k + " : " + worldCorners[k]);
        }
    }

    // Update is called once per frame
    void Update()
    {
       
    }
}
