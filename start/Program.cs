// The start: does Unity's part and no more. It loads the first scene, server_connect, with the
// persistent boot objects the game expects to find there, then runs frames at about the engine's
// frame rate until the game quits or the frame count given on the command line is reached. Then it
// quits as the player does when it is closed: the quit frame sends OnApplicationQuit, on which the
// game stops its server connection, and saves the prefs; then the process ends.
// Having no player, it answers the first launch's sign-in prompt once, as a player choosing Guest.
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
        bool answered = false;
        FirstScene.Register();
        SceneManager.LoadScene(FirstScene.Name);
        for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
        {
            EngineLoop.Step();
            answered = answered || FirstScene.AnswerSignInPromptAsGuest();
            Thread.Sleep(TimeSpan.FromSeconds(EngineLoop.FrameTime));
        }
        if (!EngineLoop.QuitRequested)
        {
            Application.Quit();
            EngineLoop.Step();
        }
        // As the player, the process ends after the quit frame whatever threads still run: a game socket
        // that opened while logging in keeps its ping thread, as Manager.Stop stops only an online manager.
        Environment.Exit(0);
    }
}
