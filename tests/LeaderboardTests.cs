/*
 * Tests of the leaderboard and sharing flow. Each test seeds scores into GameServices and runs the
 * engine briefly so that sign-in and loading can finish. It then checks the board lines, the
 * scroll content and the printed messages; sharing output is checked only after a frame has
 * passed.
 */
using System.Linq;
using EasyMobile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LeaderboardTests : GameTest
{
    [Fact]
    public void SignInReportsTheHighScoreAndListsEveryPlayerSnappingToMine(){
        // A saved best of 10 is below all five seeded scores of 100 to 500, so my line comes sixth
        // and last.
        PlayerPrefs.SetInt("HighScore", 10);
        for (int i = 1; i <= 5; i++){
            GameServices.AddScore("p" + i, "Ann" + i, 100 * i);
        }
        Engine.Run(0.1f);
        var lines = Lines();
        Assert.Equal(6, lines.Length);
        Assert.Equal("Ann5 500", Texts(lines[0]));
        Assert.NotNull(lines[0].Cast<Transform>().First().GetComponent<Image>().sprite);
        Assert.Equal("ME 10", Texts(lines[5]));
        Assert.Equal(-390, ((RectTransform)lines[5]).anchoredPosition.y);
        var content = (RectTransform)Find("Lines").transform;
        // The expected height is written as 90 plus two 108-unit rows, which is 306.
        Assert.Equal(90 + 2 * 108, content.sizeDelta.y);
        Assert.Equal(370, content.anchoredPosition.y);
        //a higher score of mine on the board
        GameServices.AddScore("local", "Player", 80);
        // A board score of 80 beats the saved 10, so reopening the board prints it once and raises
        // both the label and my line.
        GPManager.instance.LBUI();
        Engine.Frame();
        Assert.Equal(1, Printed("Player 80"));
        Assert.Equal("HIGH SCORE: 80", game.highScoreUI.text);
        Assert.Equal("ME 80", Texts(Lines()[5]));
    }

    [Fact]
    public void WithoutSignInOnlyMyLineShows(){
        PlayerPrefs.SetInt("HighScore", 4);
        GameServices.SignInWorks = false;
        GameServices.AddScore("p1", "Ann", 100);
        Engine.Run(0.1f);
        Assert.Equal("User login failed., LoadLeaderboard not init, ", Text("LOGUI"));
        Assert.Equal("ME 4", Texts(Lines().Single()));
    }

    [Fact]
    public void ShareSendsTheScreenshotWithThePointsAtTheEndOfTheFrame(){
        game.AddPoints(5);
        GPManager.instance.ShareFB();
        FBManager.instance.ShareFB();
        // Neither share call prints before the frame ends; after Engine.Frame both have printed.
        Assert.Equal(0, Printed("I just got 5 "));
        Engine.Frame();
        Assert.Equal(2, Printed("I just got 5 "));
    }
}
