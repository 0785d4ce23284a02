using UnityEngine;

public class NewBehaviourScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Logs once at start and does nothing else.
        Debug.Log("TESTING UNITY");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
