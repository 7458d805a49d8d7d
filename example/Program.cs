using System;
using System.Collections;
using System.Linq;
using UnityEngine;

// Builds the scene, then reads commands, one a line, until the input ends.
public static class Program
{
    public static void Main(){
        Scene.Build();
        string line;
        while ((line = Console.ReadLine()) != null){
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try{
                if (words.Length > 0) Run(words);
            }catch (Exception e){
                Console.WriteLine((e.InnerException ?? e).Message);
            }
        }
    }

    private static void Run(string[] words){
        switch (words[0]){
            case "wait":
                Engine.Run(float.Parse(words[1]));
                return;
            case "fb":
                Facebook.Unity.FB.SetAccount(words[1], words[2], words.Skip(3).ToArray());
                return;
            case "board":
                EasyMobile.GameServices.AddScore(words[1], words[2], long.Parse(words[3]));
                return;
            case "pos":
                Console.WriteLine(Engine.Find(words[1])?.transform.position.ToString() ?? "No object " + words[1]);
                return;
        }
        var type = typeof(GameManager).Assembly.GetType(words[0]);
        var component = type == null ? null : UnityEngine.Object.FindObjectOfType(type) as MonoBehaviour;
        var method = words.Length < 2 ? null : type?.GetMethod(words[1]);
        if (component == null || method == null){
            Console.WriteLine("Unknown command: " + string.Join(" ", words));
            return;
        }
        object[] args = words.Skip(2).Select(w => int.TryParse(w, out var n) ? n : (object)w).ToArray();
        if (method.Invoke(component, args) is IEnumerator routine) component.StartCoroutine(routine);
    }
}
