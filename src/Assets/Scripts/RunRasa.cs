/*
 * Launches two command shells in the StreamingAssets GameBot folder, typing the rasa model server
 * command into one and the rasa action server command into the other, and keeps both processes in
 * a list. Twenty seconds later it calls Initiate on the RasaTest component of the object named
 * "Main Camera". Pressing the down arrow, or quitting, opens another shell and sends taskkill for
 * each stored process id.
 */
using UnityEngine;
using System.Diagnostics;
using System;
using System.Collections.Generic;

public class RunRasa : MonoBehaviour
{

    Process botServer = new Process();
    Process actionServer = new Process();

    List<Process> servers = new List<Process>();
    private void Start()
    {
        string dataPath = Application.dataPath+ "/StreamingAssets/GameBot/";
        // The path is built with forward slashes and converted to the platform separator so
        // cmd.exe gets a native working directory.
        dataPath = dataPath.Replace('/', System.IO.Path.DirectorySeparatorChar);
        UnityEngine.Debug.Log("Application" + Application.dataPath + "/StreamingAssets/GameBot/");
        botServer.StartInfo.WorkingDirectory = dataPath;
        botServer.StartInfo.FileName = "cmd.exe";
        // UseShellExecute must be false for stream redirection; redirected input is what lets the
        // rasa command be written into the shell below.
        botServer.StartInfo.UseShellExecute = false;
        botServer.StartInfo.RedirectStandardOutput = true;
        botServer.StartInfo.RedirectStandardInput = true;

        botServer.Start();
        botServer.StandardInput.WriteLine("rasa run -m models --enable-api --cors '*' --debug ");
        servers.Add(botServer);


        actionServer.StartInfo.WorkingDirectory = dataPath;
        actionServer.StartInfo.FileName = "cmd.exe";
        actionServer.StartInfo.UseShellExecute = false;
        actionServer.StartInfo.RedirectStandardOutput = true;
        actionServer.StartInfo.RedirectStandardInput = true;

        actionServer.Start();
        actionServer.StandardInput.WriteLine("rasa run actions --debug");
        servers.Add(actionServer);

        // Initiate is found by name and runs after a fixed 20 second wait, with no check that
        // either server is up.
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

            Process shell = new Process();
            shell.StartInfo.FileName = "cmd.exe";
            shell.StartInfo.UseShellExecute = false;
            shell.StartInfo.RedirectStandardOutput = true;
            shell.StartInfo.RedirectStandardInput = true;
            shell.Start();

            for (int i = 0; i < servers.Count; i++)
            {
                UnityEngine.Debug.Log("Task kill" + "taskkill /PID\t" + servers[i].Id + "\t/T /F");
                // For an id of 4242 this sends "taskkill /PID 4242 /T /F" with tabs as separators;
                // /T also ends the rasa processes the shell started, /F forces it.
                shell.StandardInput.WriteLine("taskkill /PID\t" + servers[i].Id + "\t/T /F");
            }
        }
    }

    public void OnApplicationQuit()
    {
        Process shell = new Process();
        shell.StartInfo.FileName = "cmd.exe";
        shell.StartInfo.UseShellExecute = false;
        shell.StartInfo.RedirectStandardOutput = true;
        shell.StartInfo.RedirectStandardInput = true;
        shell.Start();

        // Same shutdown as the down arrow path, run when the application quits.
        for (int i = 0; i < servers.Count; i++)
        {
            UnityEngine.Debug.Log("Task kill" + "taskkill /PID\t" + servers[i].Id + "\t/T /F");
            shell.StandardInput.WriteLine("taskkill /PID\t" + servers[i].Id + "\t/T /F");
        }

        UnityEngine.Debug.Log("Application ending after " + Time.time + " seconds");
    }
}
