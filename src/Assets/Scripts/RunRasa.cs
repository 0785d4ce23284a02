using UnityEngine;
using System.Diagnostics;
using System;
using System.Collections.Generic;

public class RunRasa : MonoBehaviour
{

    System.Diagnostics.Process p1 = new System.Diagnostics.Process();
    System.Diagnostics.Process p2 = new System.Diagnostics.Process();

    List<System.Diagnostics.Process> p = new List<System.Diagnostics.Process>();
    private void Start()
    {
        string dataPath = Application.dataPath+ "/StreamingAssets/GameBot/";
        dataPath = dataPath.Replace('/', System.IO.Path.DirectorySeparatorChar);
        UnityEngine.Debug.Log("Application" + Application.dataPath + "/StreamingAssets/GameBot/");
        p1.StartInfo.WorkingDirectory = dataPath;
        p1.StartInfo.FileName = "cmd.exe";
        p1.StartInfo.UseShellExecute = false;
        p1.StartInfo.RedirectStandardOutput = true;
        p1.StartInfo.RedirectStandardInput = true;

        p1.Start();
        p1.StandardInput.WriteLine("rasa run -m models --enable-api --cors '*' --debug ");
        p.Add(p1);


        p2.StartInfo.WorkingDirectory = dataPath;
        p2.StartInfo.FileName = "cmd.exe";
        p2.StartInfo.UseShellExecute = false;
        p2.StartInfo.RedirectStandardOutput = true;
        p2.StartInfo.RedirectStandardInput = true;

        p2.Start();
        p2.StandardInput.WriteLine("rasa run actions --debug");
        p.Add(p2);

        Invoke("Initiate",20f);


    }

    void Initiate()
    {
        GameObject.Find("Main Camera").GetComponent<RasaTest>().Initiate();
    }
    private void Update()
    {

        if (Input.GetKeyDown(KeyCode.DownArrow))
        {

            UnityEngine.Debug.Log("Execution");

            Process process1 = new Process();
            process1.StartInfo.FileName = "cmd.exe";
            process1.StartInfo.UseShellExecute = false;
            process1.StartInfo.RedirectStandardOutput = true;
            process1.StartInfo.RedirectStandardInput = true;
            process1.Start();

            for (int i = 0; i < p.Count; i++)
            {
                UnityEngine.Debug.Log("Task kill" + "taskkill /PID\t" + p[i].Id + "\t/T /F");
                process1.StandardInput.WriteLine("taskkill /PID\t" + p[i].Id + "\t/T /F");
            }
        }
    }

    public void OnApplicationQuit()
    {
        Process process3 = new Process();
        process3.StartInfo.FileName = "cmd.exe";
        process3.StartInfo.UseShellExecute = false;
        process3.StartInfo.RedirectStandardOutput = true;
        process3.StartInfo.RedirectStandardInput = true;
        process3.Start();

        for (int i = 0; i < p.Count; i++)
        {
            UnityEngine.Debug.Log("Task kill" + "taskkill /PID\t" + p[i].Id + "\t/T /F");
            process3.StandardInput.WriteLine("taskkill /PID\t" + p[i].Id + "\t/T /F");
        }

        UnityEngine.Debug.Log("Application ending after " + Time.time + " seconds");
    }
}
