using UnityEngine;
using UnityEngine.UI;

public class Intro : MonoBehaviour
{
    // Start is called before the first frame update
    GameObject bt;
    void Start()
    {
        bt = GameObject.Find("StartingPage");

    }

    public void StartingPage()// Start Button
    {
        bt.SetActive(false);
        var inputfield = GameObject.Find("UserInput");
        inputfield.GetComponent<InputField>().interactable = true;
        inputfield.GetComponent<InputField>().ActivateInputField();
    }
    bool setInputfield;
    // Update is called once per frame
    void Update()
    {
        var All = GameObject.Find("Main Camera").GetComponent<RasaTest>();
        if (All.AllIntents() == true)
        {
            var LaunchPanel = bt.transform.GetChild(0).GetComponent<Button>();

            LaunchPanel.interactable = true;
        }

    }
}
