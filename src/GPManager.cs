/*
 * Builds the in-game leaderboard list from the EasyMobile GameServices leaderboard. Awake starts
 * managed init and subscribes to login events, and OnDestroy removes those handlers. Either login
 * outcome reloads the list, and success reports the local high score first. LoadLeaderboard clears
 * the rows, then either requests scores or, if services are not initialised, shows a single ME row
 * from PlayerPrefs. Scores are kept in scorelist so OnUsersLoaded can pair each user with the
 * score at the same index, lay out the rows and scroll to the local player.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using EasyMobile;
using System.Collections;
using System.Collections.Generic;

public class GPManager : MonoBehaviour
{

    public static GPManager instance = null;

    [SerializeField] private Transform LBContent;
    [SerializeField] private GameObject LinePre;

    [SerializeField] private RectTransform Lines;
    [SerializeField] private UnityEngine.UI.ScrollRect scrollRect;
    public List<Friend> friendsData;
    /// <summary>
    /// Set by OnScoresLoaded. OnUsersLoaded indexes it alongside the users array, so the pairing
    /// depends on users arriving in the same order as the ids.
    /// </summary>
    IScore[] scorelist;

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
        GameServices.ManagedInit();
        GameServices.UserLoginSucceeded += OnUserLoginSucceeded;
        GameServices.UserLoginFailed += OnUserLoginFailed;

    }

    void OnDestroy(){
        GameServices.UserLoginSucceeded -= OnUserLoginSucceeded;
        GameServices.UserLoginFailed -= OnUserLoginFailed;
    }

    private void OnUserLoginSucceeded()
    {
        GameManager.instance.WriteLog("1 ");
        GameServices.ReportScore(PlayerPrefs.GetInt("HighScore"), "Babel Hero Leaderboard");
        LoadLeaderboard();
    }

    private void OnUserLoginFailed()
    {
        GameManager.instance.WriteLog("User login failed.");
        LoadLeaderboard();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

     public void ShareFB(){
        StartCoroutine(ShareCo());
    }

    private IEnumerator ShareCo(){
        yield return new WaitForEndOfFrame();
        EasyMobile.Sharing.ShareScreenshot("BabelHero", "I just got " + 
                                GameManager.instance.points + " in Babel Hero", "Chack out my Babel Hero score!");
    }

    public void LoadLeaderboard(){
        foreach (Transform child in LBContent) {
            Destroy(child.gameObject);
        }
        // Each reload resets the content height to 90. OnUsersLoaded grows it again as rows are
        // added.
        Lines.sizeDelta = new Vector2 (Lines.sizeDelta.x, 90);

        if (GameServices.IsInitialized()){
            GameManager.instance.WriteLog("2 ");
            GameServices.LoadScores("Babel Hero Leaderboard", OnScoresLoaded);
        }
        else{
            GameManager.instance.WriteLog("LoadLeaderboard not init");
            GameObject newLine = Instantiate(LinePre, LBContent);
            newLine.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -40, 0);
            // This fallback row takes y -40, the same slot as the first row in OnUsersLoaded.
            newLine.GetComponent<LineScript>().SetLineData(null, "ME", PlayerPrefs.GetInt("HighScore"));
        }
    }

    // Called when scores of a leaderboard are loaded.
    private void OnScoresLoaded(string leaderboardName, IScore[] scores)
    {
        // Check the loaded scores.
        if (scores != null && scores.Length > 0)
        {
            GameManager.instance.WriteLog("3 ");
            // Get an array of user IDs from the scores.
            string[] userIDs = new string[scores.Length];
            // Kept for OnUsersLoaded, which only receives profiles and must look up each score by
            // index.
            scorelist = scores;
            for (int i = 0; i < scores.Length; i++)
            {
                userIDs[i] = scores[i].userID;
            }

            // Let's load users for these scores.
            GameServices.LoadUsers(userIDs, OnUsersLoaded);
        }
        else
        {
            GameManager.instance.WriteLog("No score loaded.");
            GameObject newLine = Instantiate(LinePre, LBContent);
            newLine.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, -40, 0);
            newLine.GetComponent<LineScript>().SetLineData(null, "ME", PlayerPrefs.GetInt("HighScore"));
        }
    }

    private void OnUsersLoaded(IUserProfile[] users)
    {
        // Check the loaded users and connect them to scores.
        if (users.Length > 0)
        {
            GameManager.instance.WriteLog("4 ");
            float y = -40;
            RectTransform myRect = null;

            for (int i = 0; i < users.Length; ++i)
            {
                // Other players show their profile name. The local player's row is labelled ME and
                // shows the larger of the server and device high scores.
                if (users[i].id != GameServices.LocalUser.id){
                    GameObject newLine = Instantiate(LinePre, LBContent);
                    newLine.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, y, 0);
                    //Start loading the profile pic
                    Texture2D image = users[i].image;
                    //Set profile pic
                    StartCoroutine(WaitUntilImageLoaded(users[i], (int)scorelist[i].value, newLine));
                }
                else{
                    GameObject newLine = Instantiate(LinePre, LBContent);
                    newLine.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, y, 0);
                    //Save new highscore
                    if ((int)scorelist[i].value > PlayerPrefs.GetInt("HighScore")){
                        GameManager.instance.SetHighScore((int)scorelist[i].value);
                    }
                    //Start loading the profile pic
                    Texture2D image = GameServices.LocalUser.image;
                    //Set profile pic
                    StartCoroutine(WaitUntilImageLoadedLocal(GameServices.LocalUser, PlayerPrefs.GetInt("HighScore"), newLine));
                    myRect = newLine.GetComponent<RectTransform>();
                }
                // Rows land at y -40, -110, -180 and so on. From the fifth row on (i > 3), the
                // content grows by 108 so the scroll view can reach the new rows.
                y -= 70;
                if (i > 3){
                    Lines.sizeDelta = new Vector2 (Lines.sizeDelta.x, Lines.sizeDelta.y + 108);
                }
            }

            // Scrolls only when the local player appeared among the loaded users.
            if (myRect != null){
                SnapTo(myRect);
            }
        }
        else
        {
            // Users not found...
            GameManager.instance.WriteLog("Couldn't find any user with the specified IDs.");
        }
    }

    /// <summary>
    /// Time.time does not advance while timeScale is 0, so the 10-second limit only counts unpaused
    /// time.
    /// </summary>
    private IEnumerator WaitUntilImageLoaded(IUserProfile user, int score, GameObject newLine)
    {
        //a user with no picture gets his line without it after 10 seconds
        float start = Time.time;
        while (user.image == null && Time.time - start < 10)
        {
            yield return null;
        }
        newLine.GetComponent<LineScript>().SetLineData(user.image, user.userName, score);
    }

    /// <summary>
    /// Same wait as above, for the local user, whose row is always labelled ME.
    /// </summary>
    private IEnumerator WaitUntilImageLoadedLocal(ILocalUser user, int score, GameObject newLine)
    {
        //a user with no picture gets his line without it after 10 seconds
        float start = Time.time;
        while (user.image == null && Time.time - start < 10)
        {
            yield return null;
        }
        newLine.GetComponent<LineScript>().SetLineData(user.image, "ME", score);
    }

    /// <summary>
    /// Opens the service's own leaderboard screen and also rebuilds the in-game list.
    /// </summary>
    public void LBUI(){
        GameServices.ShowLeaderboardUI("Babel Hero Leaderboard");
        LoadLeaderboard();
    }

     public void SnapTo(RectTransform target)
    {
        // Layout is forced first, so the positions read below include the rows just created.
        Canvas.ForceUpdateCanvases();
        
        // Shifts the content by the gap, in scroll view space, between the content's position and
        // a point 20 units above the target. This lines that point up with the scroll view's
        // origin.
        Lines.anchoredPosition = 
            (Vector2)scrollRect.transform.InverseTransformPoint(Lines.position)
            - (Vector2)scrollRect.transform.InverseTransformPoint(
                    new Vector3(target.position.x, target.position.y + 20, target.position.z));
    }
}
