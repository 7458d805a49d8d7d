/*
 * Handles Facebook sign-in, screenshot sharing and app invites, and passes the signed-in user's
 * data to DBManager. Awake initialises the SDK once and logs in again if PlayerPrefs remembers an
 * earlier login. While the game is hidden, the visibility callback stops time. A successful login
 * sends two Graph requests. The profile-and-friends reply starts FBPlayerLogin and
 * LoadLeaderBoard, and the picture reply fills ProfileImg. DBManager reads isConnected and
 * FBUserFriends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

public class FBManager : MonoBehaviour
{

    public static FBManager instance = null;
    [SerializeField] private GameObject ProfileImg, ConnectBtn, InviteBtn;
    public Sprite Image;
    /// <summary>
    /// Filled by FetchProfileCallback from friends.data. DBManager reads each entry as a dictionary
    /// with id and name keys.
    /// </summary>
    public List<object> FBUserFriends;
    public bool isConnected;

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

        if (!FB.IsInitialized){
            FB.Init(
                //init performed
                () =>{
                    if (FB.IsInitialized){
                        FB.ActivateApp();
                        if (PlayerPrefs.GetInt("LoggedInFB", 0) == 1){
                            LoginFB();
                        }
                    }else{
                        Debug.LogError("Couldnt init FB");
                    }
                },
                isGameShown =>{
                    if (!isGameShown){
                        Time.timeScale = 0;
                    }else{
                        Time.timeScale = 1;
                    }
                });
        }else{
            FB.ActivateApp();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    //wait till end of frame then share

    public void ShareFB(){
        StartCoroutine(ShareCo());
    }

    private IEnumerator ShareCo(){
        
        // Waiting for the end of the frame lets rendering finish before the screenshot is captured
        // and shared.
        yield return new WaitForEndOfFrame();
        EasyMobile.Sharing.ShareScreenshot("BabelHero", "I just got " + 
                                GameManager.instance.points + " in Babel Hero", "Chack out my Babel Hero score!");
    }

    public void InviteFB(){
        FB.AppRequest(
                "Chack out Babel Hero!",
                title: "Chack out Babel Hero!");
                
    }

    public void LoginFB(){
        var permissions = new List<string>(){"public_profile", "user_friends"};
        // user_friends is the permission that lets the profile request return the friends field
        // used for the leaderboard.
        FB.LogInWithReadPermissions(permissions, LoginCallback);
    }

    void LoginCallback(ILoginResult result) {
        if (result.Error != null)
        {
                Debug.LogError("Error Response: " + result.Error);
        }else{
            if (!FB.IsLoggedIn){
                Debug.LogError("Login cancelled by Player");
            }else{
                Debug.Log("Login was successful!");
                isConnected = true;
                // Set the player prefs to logged in so the player wont have to login every session. 
                PlayerPrefs.SetInt("LoggedInFB", 1);

                 //getting id and friends
                FB.API("/me?fields=id,first_name,last_name,friends,picture", HttpMethod.GET, FetchProfileCallback);
                
                //getting profile picture
                FB.API("/me/picture?type=square&height=128&width=128", HttpMethod.GET, GetPicture);
                // The buttons only switch on a successful login. After an error or a cancel, the
                // connect button stays visible.
                ConnectBtn.SetActive(false);
                InviteBtn.SetActive(true);
            }
        }
    }

    private void FetchProfileCallback(IGraphResult result){
        IDictionary<string, object> data = result.ResultDictionary;
        
        Debug.Log("Profile: friends: " + data["friends"]);
        // This cast chain expects friends to be a dictionary whose data entry is a list.
        FBUserFriends = (data["friends"] as IDictionary<string, object>)["data"] as List<object>;

        //Player id is his fb id
        StartCoroutine(DBManager.instance.FBPlayerLogin(data["id"].ToString()));
        // Both coroutines start in the same frame, so loading the friend leaderboard does not wait
        // for FBPlayerLogin to finish.
        StartCoroutine(DBManager.instance.LoadLeaderBoard());  
    }

    private void GetPicture(IGraphResult result){
        if (result.Error != null)
        {
            Debug.LogError("Error Response: " + result.Error);
        }else{
            if (!FB.IsLoggedIn){
                Debug.LogError("Login cancelled by Player");
            }else{
                if (result.Texture == null){
                    Debug.LogError("No Picture");
                    return;
                }
                ProfileImg.SetActive(true);
                // The sprite is cut from the 128x128 area matching the requested size, with its
                // pivot at the bottom-left (Vector2 zero).
                Image = Sprite.Create(result.Texture , new Rect(0, 0, 128, 128), new Vector2());
                ProfileImg.GetComponent<Image>().sprite = Image;
            }
        }
    }

    public void SetFriendPic(string id, Image uiImage){
        // Requests a 40x40 picture, matching the rect the sprite is cut from. The callback sets
        // the image once the picture arrives.
        FB.API(id + "/picture?type=square&height=40&width=40", HttpMethod.GET, picResult =>{
            uiImage.sprite =  Sprite.Create(picResult.Texture , new Rect(0, 0, 40, 40), new Vector2());
        } );
    }
}
