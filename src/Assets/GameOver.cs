/*
 * Runs the end-of-game panel and the menu buttons. Start caches three UI objects by name. A
 * falling text clone that hits this object freezes the game and shows the exit panel, and Restart,
 * Exit and About handle the buttons.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOver : MonoBehaviour
{
    // Start is called before the first frame update
    GameObject ExitPanel, StartingPage,Info;
    bool infoShown = false;
    void Start()
    {
        // FindObjectsOfTypeAll also returns inactive objects, which GameObject.Find skips, so
        // panels hidden at startup are still found; a missing name leaves its field null.
        GameObject[] objs = Resources.FindObjectsOfTypeAll<GameObject>();
        for (int i = 0; i < objs.Count(); i++)
        {
            if (objs[i].transform.name == "ExitPanel")
            {
                ExitPanel = objs[i];
                break;
            }
        }
        for (int i = 0; i < objs.Count(); i++)
        {
            if (objs[i].transform.name == "StartingPage")
            {
                StartingPage = objs[i];
                break;
            }
        }
        for (int i = 0; i < objs.Count(); i++)
        {
            if (objs[i].transform.name == "Info")
            {
                Info = objs[i];
                break;
            }
        }


    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.name.Contains("Text(Clone)"))
        {
            Debug.Log("Game Over");
            // A time scale of 0 stops physics, so the falling texts freeze.
            Time.timeScale = 0;
            ExitPanel.SetActive(true);
        }
    }

    public void Exit()
    {
        Application.Quit();

    }


    public void Restart()
    {
        var Closechat = GameObject.Find("Main Camera").GetComponent<RunRasa>();
        Closechat.OnApplicationQuit();
        // Time.timeScale is global and survives a scene load, so it must be reset or the reloaded
        // scene stays frozen.
        Time.timeScale = 1;
        SceneManager.LoadScene(0);

    }
    public void About()
    {
        if (!infoShown)
        {
            Info.SetActive(true);
            infoShown = true;
        }

        else
        {
            AboutClose();
        }
        
    }

    public void AboutClose()
    {
        Info.SetActive(false);
        infoShown = false;      

    }
    // Update is called once per frame
    void Update()
    {

    }
}
