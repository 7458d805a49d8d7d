using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EasyMobile;
using Facebook.Unity;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as a new launch, through the scene that the example builds.
public abstract class GameTest
{
    protected StringWriter output;
    protected GameManager game;

    protected GameTest(){
        Launch(true);
    }

    protected void Launch(bool firstStart){
        if (firstStart){
            PlayerPrefs.DeleteAll();
            File.Delete("Players.txt");
        }
        FB.IsInitialized = false;
        FB.Account = null;
        GameServices.SignInWorks = true;
        GameServices.Board.Clear();
        Advertising.RewardedAdReady = Advertising.RewardedAdWatched = true;
        Console.SetOut(output = new StringWriter());
        Scene.Build();
        game = GameManager.instance;
    }

    protected static GameObject Find(string name) => Engine.Find(name);
    protected static bool Shown(string name) => Find(name).activeSelf;
    protected static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;
    protected int Printed(string text) => Regex.Matches(output.ToString(), Regex.Escape(text)).Count;

    protected static Transform[] Lines() => Find("Lines").transform.Cast<Transform>().ToArray();

    // the texts of an object's children
    protected static string Texts(Transform line) =>
        string.Join(" ", line.Cast<Transform>().Select(t => t.GetComponent<TextMeshProUGUI>()?.text).Where(t => t != null));

    // the server's answer, read as the game's scripts read it
    protected static string Server(string sequence, params string[] inputs){
        var call = DatabaseControl.DCP.RunCS("game", sequence, inputs);
        while (call.MoveNext()){}
        return call.Current as string;
    }
}
