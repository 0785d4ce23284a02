using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOver : MonoBehaviour
{
    // Start is called before the first frame update
    GameObject ExitPanel, StartingPage,Info;
    bool runonce = false;
    void Start()
    {
        GameObject[] objs = Resources.FindObjectsOfTypeAll<GameObject>();
        for (int name = 0; name < objs.Count(); name++)
        {
            if (objs[name].transform.name == "ExitPanel")
            {
                ExitPanel = objs[name];
                break;
            }
        }
        for (int name = 0; name < objs.Count(); name++)
        {
            if (objs[name].transform.name == "StartingPage")
            {
                StartingPage = objs[name];
                break;
            }
        }
        for (int name = 0; name < objs.Count(); name++)
        {
            if (objs[name].transform.name == "Info")
            {
                Info = objs[name];
                break;
            }
        }


    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.name.Contains("Text(Clone)"))
        {
            Debug.Log("Game Over");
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
        Time.timeScale = 1;
        SceneManager.LoadScene(0);

    }
    public void About()
    {
        if (!runonce)
        {
            Info.SetActive(true);
            runonce = true;
        }

        else
        {
            AboutClose();
        }
        
    }

    public void AboutClose()
    {
        Info.SetActive(false);
        runonce = false;      

    }
    // Update is called once per frame
    void Update()
    {

    }
}
