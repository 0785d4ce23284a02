/*
 * Enables the start button once the bot's intents have loaded. The start handler hides the start
 * page and gives the input field focus.
 */
using UnityEngine;
using UnityEngine.UI;

public class Intro : MonoBehaviour
{
    // Start is called before the first frame update
    GameObject startPage;
    void Start()
    {
        startPage = GameObject.Find("StartingPage");

    }

    public void StartingPage()// Start Button
    {
        startPage.SetActive(false);
        var inputfield = GameObject.Find("UserInput");
        inputfield.GetComponent<InputField>().interactable = true;
        inputfield.GetComponent<InputField>().ActivateInputField();
    }
    bool setInputfield;
    // Update is called once per frame
    void Update()
    {
        var rasaTest = GameObject.Find("Main Camera").GetComponent<RasaTest>();
        // Checked every frame because loading finishes asynchronously; the start page's first
        // child is treated as the start button.
        if (rasaTest.AllIntents() == true)
        {
            var startButton = startPage.transform.GetChild(0).GetComponent<Button>();

            startButton.interactable = true;
        }

    }
}
