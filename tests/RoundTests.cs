/*
 * Tests of one round's flow: menu and game panels, scoring, pause, the last-chance revival, the
 * final score, restart, the camera and the explosion. Each test drives the game object's button
 * methods and advances the engine by set amounts of time, then checks which panels are shown, what
 * text and preferences hold, and what was printed.
 */
using System.Linq;
using EasyMobile;
using UnityEngine;
using Xunit;

public class RoundTests : GameTest
{
    [Fact]
    public void StartShowsTheMenuAndLaterTheSavedHighScore(){
        Assert.True(Shown("MenuUI"));
        Assert.False(Shown("GameUI"));
        // The -1 defaults make these checks fail unless start-up has actually written zero for
        // both keys.
        Assert.Equal(0, PlayerPrefs.GetInt("HighScore", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("Paid", -1));
        PlayerPrefs.SetInt("HighScore", 12);
        Launch(false);
        Assert.Equal("HIGH SCORE: 12", game.highScoreUI.text);
    }

    [Fact]
    public void PlayShowsTheGameAndTheJoystickInJoystickMode(){
        game.PlayBtn();
        Assert.True(Shown("GameUI"));
        Assert.False(Shown("MenuUI"));
        Assert.True(game.PlayerScript.enabled);
        Assert.False(Shown("JoystickUI"));
        // The joystick panel appears only after TogleControl switches the mode and Play is pressed
        // again.
        game.TogleControl();
        game.PlayBtn();
        Assert.True(Shown("JoystickUI"));
    }

    [Fact]
    public void OnlyAHigherPlatformCounts(){
        game.AddPoints(5);
        // Points never drop: adding 3 after 5 leaves the score at 5.
        game.AddPoints(3);
        Assert.Equal(5, game.points);
        Assert.Equal("SCORE: 5", Text("pointsUI"));
    }

    [Fact]
    public void PauseStopsGameTimeUntilResumed(){
        game.GameOver();
        game.PauseGame();
        // While paused, two seconds pass without the last-chance panel appearing; after resuming,
        // one second brings it up.
        Engine.Run(2);
        Assert.True(Shown("PauseMenuUI"));
        Assert.False(Shown("LastChanceUI"));
        game.ResumeGame();
        Engine.Run(1);
        Assert.False(Shown("PauseMenuUI"));
        Assert.True(Shown("LastChanceUI"));
        // Resuming restores a time scale of 1.1, not 1.
        Assert.Equal(1.1f, Time.timeScale);
    }

    [Fact]
    public void OptionsReplaceTheMenuButtonsAndBack(){
        game.btnOptions();
        Assert.True(Shown("OptionsMenu"));
        Assert.False(Shown("MenuBottons"));
        game.btnOptionsBack();
        Assert.False(Shown("OptionsMenu"));
        Assert.True(Shown("MenuBottons"));
    }

    [Fact]
    public void LastChanceBringsThePlayerBackOnceARound(){
        var player = game.PlayerScript;
        player.transform.position = new Vector3(0, 30, 0);
        player.gameObject.SetActive(false);
        game.GameOver();
        // The panel must appear between 0.6 and 0.8 seconds after GameOver.
        Engine.Run(0.6f);
        Assert.False(Shown("LastChanceUI"));
        Engine.Run(0.2f);
        Assert.True(Shown("LastChanceUI"));
        // A watched rewarded ad hides the panel, reactivates the player and puts it above its old
        // height of 30.
        game.btnRewordedAD();
        Assert.False(Shown("LastChanceUI"));
        Assert.Equal(1, Printed("Rewarded ad shown"));
        Assert.True(player.gameObject.activeSelf);
        Assert.True(player.transform.position.y > 30);
        // A second GameOver in the same round skips the panel and goes straight to the final
        // score.
        game.GameOver();
        Engine.Run(1);
        Assert.False(Shown("LastChanceUI"));
        Assert.True(Shown("FinalScoreUI"));
    }

    [Fact]
    public void ASkippedRewardedAdEndsTheRound(){
        // An ad that is not watched to the end ends the round at once.
        Advertising.RewardedAdWatched = false;
        game.btnRewordedAD();
        Assert.True(Shown("FinalScoreUI"));
    }

    [Fact]
    public void WithNoRewardedAdThePlayerGoesOnAtOnce(){
        // With no ad ready, the player is revived without any ad being shown.
        Advertising.RewardedAdReady = false;
        game.PlayerScript.gameObject.SetActive(false);
        game.btnRewordedAD();
        Assert.True(game.PlayerScript.gameObject.activeSelf);
        Assert.Equal(0, Printed("Rewarded ad shown"));
    }

    [Fact]
    public void ANewHighScoreIsSavedShownAndSent(){
        // The short run lets start-up store a PlayerId, which the server check below looks up.
        Engine.Run(0.2f);
        game.TogleControl();
        game.PlayBtn();
        game.AddPoints(7);
        // Seven beats the saved 0, so ending the round saves it, shows it, sends it to the server
        // and plays the win sound.
        game.ExitLastChance();
        Engine.Run(0.2f);
        Assert.False(Shown("JoystickUI"));
        Assert.True(Shown("FinalScoreUI"));
        Assert.Equal("7", Text("FinalScoreText"));
        Assert.Equal("NEW HIGH SCORE!!!", Text("FinalScoreTitleText"));
        Assert.Equal(7, PlayerPrefs.GetInt("HighScore"));
        Assert.Equal("HIGH SCORE: 7", game.highScoreUI.text);
        Assert.Equal("7", Server("GetScore", PlayerPrefs.GetString("PlayerId")));
        // Without sign-in the board holds only my line.
        Assert.Equal("ME 7", Texts(Lines().Single()));
        Assert.Equal(1, Printed("Playing winSound"));
        Assert.Equal(1, Printed("Rating requested"));
    }

    [Fact]
    public void ALowerScoreIsJustTheScoreAndAnAdShowsAtMostEvery180Seconds(){
        PlayerPrefs.SetInt("HighScore", 50);
        game.AddPoints(7);
        game.ExitLastChance();
        // A score of 7 under a saved 50 gets the plain title.
        Assert.Equal("SCORE: ", Text("FinalScoreTitleText"));
        Engine.Run(181);
        game.ExitLastChance();
        game.ExitLastChance();
        // Across the three exits only one interstitial is printed, with 181 seconds between the
        // first exit and the other two.
        Assert.Equal(1, Printed("Interstitial ad shown"));
    }

    [Fact]
    public void RestartBeginsTheRoundAgain(){
        var player = game.PlayerScript.transform;
        var start = player.position;
        var platform = Find("3");
        game.TogleControl();
        game.PlayBtn();
        player.position = new Vector3(1, 30, 0);
        game.AddPoints(9);
        Find("Lava").transform.position = new Vector3(0, 5, 0);
        Find("meteors").SetActive(true);
        game.ExitLastChance();
        game.btnRestart();
        Engine.Frame();
        Assert.False(Shown("FinalScoreUI"));
        Assert.True(Shown("JoystickUI"));
        Assert.Equal(start, player.position);
        Assert.Equal("SCORE: 0", Text("pointsUI"));
        // Unity's overloaded == reports the old platform as destroyed, and a new object named 3
        // stands at height 9.
        Assert.True(platform == null);
        Assert.Equal(9, Find("3").transform.position.y);
        // Restart rebuilds 40 wall children, returns the lava to -23 and hides the meteors.
        Assert.Equal(40, Find("WallCreator").transform.Cast<Transform>().Count());
        Assert.Equal(-23, Find("Lava").transform.position.y);
        Assert.False(Shown("meteors"));
    }

    [Fact]
    public void BackToTheMenuEndsTheRound(){
        game.PlayBtn();
        game.PauseGame();
        game.AddPoints(4);
        game.btnMenu();
        Assert.False(Shown("GameUI"));
        Assert.False(Shown("PauseMenuUI"));
        Assert.True(Shown("MenuUI"));
        // Leaving from pause disables the player, clears the score and restores a time scale of
        // 1.1.
        Assert.False(game.PlayerScript.enabled);
        Assert.Equal("SCORE: 0", Text("pointsUI"));
        Assert.Equal(1.1f, Time.timeScale);
    }

    [Fact]
    public void TheCameraFollowsThePlayerUpNotDownAndSidewaysWithinBounds(){
        var player = game.PlayerScript.transform;
        var camera = Find("Camera").transform;
        player.position = new Vector3(2, 10, 3);
        Engine.Run(10);
        // After ten seconds the camera sits one unit above the player's height of 10, matches x 2
        // and keeps z at -7.
        Assert.Equal(11, camera.position.y, 2);
        Assert.Equal(2, camera.position.x, 2);
        Assert.Equal(-7, camera.position.z);
        player.position = new Vector3(6, 0, 3);
        // Dropping to height 0 and moving to x 6 leaves the camera where it was.
        Engine.Run(1);
        Assert.Equal(11, camera.position.y, 2);
        Assert.Equal(2, camera.position.x, 2);
    }

    [Fact]
    public void TheExplosionRemovesItselfAfterTwoSeconds(){
        // The Explosion object is still there at 1.9 seconds and gone by 2.1.
        Engine.Run(1.9f);
        Assert.NotNull(Find("Explosion"));
        Engine.Run(0.2f);
        Assert.Null(Find("Explosion"));
    }
}
