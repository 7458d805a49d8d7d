using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The engine's part: the scene that the game's scripts expect, as the engine would load it.
public static class Scene
{
    public static void Build()
    {
        Engine.NewScene();
        var player = new GameObject("Player").AddComponent<MGPlayerScript>();
        player.enabled = false;
        var camera = new GameObject("Camera").AddComponent<CameraFollow>();
        camera.transform.position = new Vector3(0, 1, -10);
        Set(camera, "player", player.transform);
        var lava = new GameObject("Lava").transform;
        lava.position = new Vector3(0, -23, 0);
        var game = new GameObject("GameManager").AddComponent<GameManager>();
        game.PlayerScript = player;
        Set(game, "Lava", lava);
        Wire(game, null);
        new GameObject("DBManager").AddComponent<DBManager>();
        Wire(new GameObject("FBManager").AddComponent<FBManager>(), null);
        Engine.Find("ProfileImg").AddComponent<Image>();
        var leaderboard = new GameObject("GPManager").AddComponent<GPManager>();
        var scrollRect = new GameObject("ScrollRect").AddComponent<ScrollRect>();
        var lines = new GameObject("Lines").transform;
        lines.parent = scrollRect.transform;
        var line = new GameObject("LinePre").AddComponent<LineScript>();
        Wire(line, line.transform);
        Set(leaderboard, "scrollRect", scrollRect);
        Set(leaderboard, "Lines", lines);
        Set(leaderboard, "LBContent", lines);
        Set(leaderboard, "LinePre", line.gameObject);
        new GameObject("Explosion").AddComponent<Explosion>();
        //as at launch: the menu only
        foreach (var name in new[] { "GameUI", "PauseMenuUI", "LastChanceUI", "FinalScoreUI", "JoystickUI",
                                     "OptionsMenu", "meteors", "InviteBtn", "ProfileImg" }){
            Engine.Find(name).SetActive(false);
        }
        Engine.Frame();
    }

    private static void Set(object target, string field, object value){
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    //every field left empty gets an object named after it, placed under parent
    private static void Wire(Component target, Transform parent){
        foreach (var field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)){
            var type = field.FieldType;
            if (field.GetValue(target) != null) continue;
            if (type == typeof(AudioClip)){
                field.SetValue(target, new AudioClip { name = field.Name });
            }else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)){
                var made = new GameObject(field.Name);
                made.transform.parent = parent;
                field.SetValue(target, type == typeof(GameObject) ? made : typeof(Transform).IsAssignableFrom(type) ? made.transform : made.AddComponent(type));
                if (field.GetValue(target) is MonoBehaviour inner) Wire(inner, null);
            }
        }
    }
}
