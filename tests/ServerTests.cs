/*
 * Tests of the player's server record and Facebook login. Start-up registers a guest id. A login
 * replaces or merges that record, and paid flags and high scores are exchanged in both directions.
 * Server("FindId") answers "paid,score" or "id not found", and the engine is run briefly after
 * each call to let the coroutines finish.
 */
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServerTests : GameTest
{
    [Fact]
    public void AGuestIsRegisteredAtTheFirstStartOnly(){
        Engine.Run(0.2f);
        string id = PlayerPrefs.GetString("PlayerId");
        // A guest id is Guest followed by digits, stored with paid 0 and score 0.
        Assert.Matches("^Guest[0-9]+$", id);
        Assert.Equal("0,0", Server("FindId", id));
        Launch(false);
        Engine.Run(0.2f);
        Assert.Equal(id, PlayerPrefs.GetString("PlayerId"));
        // A second launch reuses the stored id, so Players.txt keeps a single line.
        Assert.Single(File.ReadAllLines("Players.txt"));
    }

    [Fact]
    public void TheFirstLoginOfAnAccountReplacesTheGuest(){
        Engine.Run(0.2f);
        string guest = PlayerPrefs.GetString("PlayerId");
        PlayerPrefs.SetInt("HighScore", 8);
        PlayerPrefs.SetInt("Paid", 1);
        FB.SetAccount("42", "Ann");
        // The first login of account 42 moves the guest's paid flag and score of 8 to id 42 and
        // removes the guest record.
        FBManager.instance.LoginFB();
        Engine.Run(0.5f);
        Assert.False(Shown("ConnectBtn"));
        Assert.True(Shown("InviteBtn"));
        Assert.True(Shown("ProfileImg"));
        Assert.NotNull(Find("ProfileImg").GetComponent<Image>().sprite);
        Assert.Equal(1, PlayerPrefs.GetInt("LoggedInFB"));
        Assert.Equal("42", PlayerPrefs.GetString("PlayerId"));
        Assert.Equal("1,8", Server("FindId", "42"));
        Assert.Equal("id not found", Server("FindId", guest));
    }

    [Fact]
    public void ALoginOfAKnownAccountKeepsPaidAndTheHigherScoreOnBothSides(){
        Server("AddNewPlayer", "42", "1", "50");
        Server("AddNewPlayer", "43", "0", "5");
        PlayerPrefs.SetInt("HighScore", 10);
        FB.SetAccount("42", "Ann");
        FBManager.instance.LoginFB();
        // The server holds 42 as paid with 50 against a local 10, so login takes both the flag and
        // the higher score.
        Engine.Run(0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("Paid"));
        Assert.Equal("HIGH SCORE: 50", game.highScoreUI.text);
        FB.SetAccount("43", "Bob");
        FBManager.instance.LoginFB();
        Engine.Run(0.5f);
        // Logging in as 43 then pushes paid 1 and 50 up over its stored 0 and 5.
        Assert.Equal("1,50", Server("FindId", "43"));
    }

    [Fact]
    public void ASavedLoginSignsInByItselfAtStart(){
        PlayerPrefs.SetInt("LoggedInFB", 1);
        FB.SetAccount("42", "Ann");
        // A stored LoggedInFB of 1 signs in during start-up without a call to LoginFB.
        Engine.Run(0.5f);
        Assert.True(Shown("InviteBtn"));
        Assert.Equal("42", PlayerPrefs.GetString("PlayerId"));
    }

    [Fact]
    public void ALoginWithNoAccountChangesNothing(){
        // No account is set, so the login counts as cancelled and no LoggedInFB key is written.
        FBManager.instance.LoginFB();
        Engine.Run(0.2f);
        Assert.Equal(1, Printed("Login cancelled by Player"));
        Assert.True(Shown("ConnectBtn"));
        Assert.False(PlayerPrefs.HasKey("LoggedInFB"));
    }

    [Fact]
    public void FriendsComeWithTheirServerScoresAndPictures(){
        Engine.Run(0.1f);
        Server("AddNewPlayer", "7", "0", "30");
        // The third argument names friends as id:name; friend 7's score of 30 comes from the
        // server record added just before.
        FB.SetAccount("42", "Ann", "7:Bob");
        FBManager.instance.LoginFB();
        Engine.Run(0.5f);
        var friend = DBManager.instance.friendsData.Single();
        Assert.Equal(("7", "Bob", 30), (friend.id, friend.name, friend.score));
        var picture = new GameObject("Picture").AddComponent<Image>();
        FBManager.instance.SetFriendPic(friend.id, picture);
        Assert.NotNull(picture.sprite);
    }

    [Fact]
    public void PaidAndScoreReachTheServerAndAnUnknownIdIsLogged(){
        Engine.Run(0.2f);
        var db = DBManager.instance;
        db.StartCoroutine(db.SetPaid());
        Engine.Run(0.2f);
        // SetPaid marks the registered guest as paid, giving "1,0".
        Assert.Equal("1,0", Server("FindId", PlayerPrefs.GetString("PlayerId")));
        PlayerPrefs.SetString("PlayerId", "nobody");
        db.StartCoroutine(db.SetHighScore(5));
        db.StartCoroutine(db.SetPaid());
        Engine.Run(0.2f);
        // With an id the server does not know, SetHighScore and SetPaid each log the not-found
        // error once.
        Assert.Equal(2, Printed("error: id not found."));
    }

    [Fact]
    public void InviteSendsTheAppRequest(){
        FBManager.instance.InviteFB();
        Assert.Equal(1, Printed("App request: Chack out"));
    }
}
