/*
 * Keeps the player id, paid flag and high score in PlayerPrefs in step with a remote store reached
 * through DCP.RunCS, and collects friends' scores. Each request method is a coroutine that steps
 * the DCP.RunCS enumerator and yields every value so Unity waits on it. When that enumerator is
 * done, its last Current is read as the reply string. One static instance is kept. Awake registers
 * a random guest id whenever PlayerPrefs has no PlayerId. CoroutineWithData lets LoadLeaderBoard
 * run GetHighScore and then read the last value it yielded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DatabaseControl;
using TMPro;

/// <summary>
/// One row of friend leaderboard data: the Facebook id and name, plus the score parsed from
/// GetHighScore.
/// </summary>
public class Friend{
    public string id;
    public string name;
    public int score;
    public Friend (string _id, string _name, int _score){
        id = _id;
        name = _name;
        score = _score;
    }
}

/// <summary>
/// Runs target inside a coroutine started on owner and stores each yielded value in result. After
/// the coroutine ends, result holds the last yielded value, or null if target yielded nothing.
/// </summary>
public class CoroutineWithData {
    public Coroutine coroutine {get; private set;}
    public object result;
    private IEnumerator target;
    public CoroutineWithData(MonoBehaviour owner, IEnumerator target){
        this.target = target;
        this.coroutine = owner.StartCoroutine(Run());
    }

    private IEnumerator Run() {
        // Target is stepped by hand rather than passed to StartCoroutine, so each yielded value
        // can be recorded before Unity receives it.
        while(target.MoveNext()) {
            result = target.Current;
            yield return result;
        }
    }
}

public class DBManager : MonoBehaviour
{
    public static DBManager instance = null;

    public List<Friend> friendsData;
    
    void Awake()
    {  
        //if there is no instance we would make the game object that contains
        //this script to be an instance
        if (instance == null){
            instance = this;
        }//if there is another instance that is not this destroy this game object
        else if (instance != this){
            Destroy(gameObject);
        }
        //first start, registering the player as a guest
        if (!PlayerPrefs.HasKey("PlayerId")){
            // This runs only while no PlayerId is stored. A guest id is therefore created once and
            // reused, until FBPlayerLogin overwrites it.
            StartCoroutine(AddNewPlayer());
        }
    }

    public IEnumerator AddNewPlayer(){
        // Random.Range with int arguments excludes the upper bound, so ids run from Guest0 to
        // Guest9999998.
        string newId = "Guest" + Random.Range(0, 9999999).ToString();
        var dcoroutine = DCP.RunCS("BabelHero", "AddNewPlayer", new string[]{newId, "0", "0"});
        while (dcoroutine.MoveNext()){
            yield return dcoroutine.Current;
        }
        string returnText = dcoroutine.Current as string;
        // PlayerId is stored only on success. An id clash starts a new coroutine with a fresh
        // random id. Any other reply leaves PlayerId unset, so the next Awake tries again.
        if (returnText == "success"){
            PlayerPrefs.SetString("PlayerId", newId);
        }else if (returnText == "error: id exist"){
            StartCoroutine(AddNewPlayer());
        }else{
            Debug.Log("Problem with server. Try again later.");
        }
    }

    /// <summary>
    /// Links the Facebook id to the server record. A new id is registered with this device's paid
    /// flag and high score, then the previous id is removed. For a known id, the paid flag and high
    /// score are reconciled in both directions.
    /// </summary>
    public IEnumerator FBPlayerLogin(string id){
        var PrevId = PlayerPrefs.GetString("PlayerId");
        var dcoroutine = DCP.RunCS("BabelHero", "FindId", new string[]{id});
        while (dcoroutine.MoveNext()){
            yield return dcoroutine.Current;
        }
        string returnText = dcoroutine.Current as string;
        //Id wasnt found, adding player to db
        if (returnText == "id not found"){
            dcoroutine = DCP.RunCS("BabelHero", "AddNewPlayer", new string[]
                                            {id, 
                                            PlayerPrefs.GetInt("Paid", 0).ToString(),
                                            PlayerPrefs.GetInt("HighScore").ToString()});
            while (dcoroutine.MoveNext()){
                yield return dcoroutine.Current;
            }
            PlayerPrefs.SetString("PlayerId", id);
            //removing the previous id
            if (PrevId != id){
                dcoroutine = DCP.RunCS("BabelHero", "RemoveId", new string[]{PrevId});
                while (dcoroutine.MoveNext()){
                    yield return dcoroutine.Current;
                }
            }
        }else{
            PlayerPrefs.SetString("PlayerId", id);
            // A found id replies with a comma list: first field the paid flag, second the high
            // score. For example, "1,250" means paid with 250 points.
            string[] ReturnVals = returnText.Split(new char[] {','},
                                                   System.StringSplitOptions.RemoveEmptyEntries);
            //If in db this player is paid
            if (ReturnVals[0] == "1"){
                PlayerPrefs.SetInt("Paid", 1);
            }//if this player is paid on the device
            else if (PlayerPrefs.GetInt("Paid", 0) == 1){
                dcoroutine = DCP.RunCS("BabelHero", "SetPaid", new string[]{id});
                while (dcoroutine.MoveNext()){
                    yield return dcoroutine.Current;
                }
            }
            //If in db the player has higher score than in the device
            if (int.Parse(ReturnVals[1]) >= PlayerPrefs.GetInt("HighScore")){
                PlayerPrefs.SetInt("HighScore", int.Parse(ReturnVals[1]));
                //updating in the menu
                GameManager.instance.highScoreUI.text = 
                    "HIGH SCORE: " + PlayerPrefs.GetInt("HighScore");
            }else{
                dcoroutine = DCP.RunCS("BabelHero", "SetHighScore", new string[]
                                  {id, PlayerPrefs.GetInt("HighScore").ToString()});
                while (dcoroutine.MoveNext()){
                    yield return dcoroutine.Current;
                }
            }
        }
    }

    /// <summary>
    /// Sends newHS for the stored PlayerId. The reply is only logged, and PlayerPrefs is not
    /// changed here.
    /// </summary>
    public IEnumerator SetHighScore(int newHS){
        var dcoroutine = DCP.RunCS("BabelHero", "SetHighScore", new string[]
                              {PlayerPrefs.GetString("PlayerId"), newHS.ToString()});
        while (dcoroutine.MoveNext()){
            yield return dcoroutine.Current;
        }
        string returnText = dcoroutine.Current as string;
        if (returnText == "success"){
            Debug.Log("HighScore Updated.");
        }else if (returnText == "id not found"){
            Debug.Log("error: id not found.");
        }else{
            Debug.Log("Problem with server. Try again later.");
        }
    }

    public IEnumerator SetPaid(){
         var dcoroutine = DCP.RunCS("BabelHero", "SetPaid", new string[]
                              {PlayerPrefs.GetString("PlayerId")});
        while (dcoroutine.MoveNext()){
            yield return dcoroutine.Current;
        }
        string returnText = dcoroutine.Current as string;
        if (returnText == "success"){
            Debug.Log("Paid Updated.");
        }else if (returnText == "id not found"){
            Debug.Log("error: id not found.");
        }else{
            Debug.Log("Problem with server. Try again later.");
        }
    }

    //Function thats called on facebook login , getting each friend highscore form db
    public IEnumerator LoadLeaderBoard(){
        // The list is replaced before the connection check, so it stays empty when Facebook is not
        // connected.
        friendsData = new List<Friend>();
        if (FBManager.instance.isConnected){
            foreach (Dictionary<string,object> friend in FBManager.instance.FBUserFriends){
                Debug.Log(friend["name"]);
                // Friends are fetched one at a time. Each GetHighScore is awaited through
                // CoroutineWithData, and its last yielded value is parsed as that friend's score.
                var cd = new CoroutineWithData(
                    this, GetHighScore(friend["id"].ToString()));
                yield return cd.coroutine;
                Debug.Log("result is " + cd.result);
                friendsData.Add(new Friend(friend["id"].ToString(), friend["name"].ToString(), 
                                    int.Parse(cd.result.ToString())));
            }
        }
    }

    /// <summary>
    /// Yields the reply text as its final value only when it parses as an integer. Otherwise it
    /// just logs the problem.
    /// </summary>
    public IEnumerator GetHighScore(string id){
        var dcoroutine = DCP.RunCS("BabelHero", "GetScore", new string[]{id});
        while (dcoroutine.MoveNext()){
            yield return dcoroutine.Current;
        }
        string returnText = dcoroutine.Current as string;
        int score;
        if (int.TryParse(returnText, out score)){
            yield return returnText;
        }else if (returnText == "id not found"){
            Debug.Log("error: id not found.");
        }
        else{
            Debug.Log("Problem with server. Try again later.");
        }
    }
}
