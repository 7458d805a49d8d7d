/*
 * Runs the game's flow between the menu, play, pause, last-chance and final-score screens, and
 * keeps the score and local high score. The score only rises, through AddPoints. Game over waits
 * 0.7 s, then offers one continue paid for by a rewarded ad. canContinue is cleared when that
 * offer is taken and set again when the round ends in ExitLastChance. Ending a round may show an
 * interstitial at most every 180 s. A new best is saved locally, sent to DBManager and reported to
 * GameServices, and the report's callback reloads GPManager's list.
 */
using UnityEngine;
using TMPro;

public class GameManager : MonoBehaviour
{
    public static GameManager instance = null;

    [SerializeField] private GameObject GameUI, MenuUI, PauseMenuUI,
        LastChanceUI, FinalScoreUI, JoystickUI, NoAdsBtn, MenuBottons, OptionsMenu;
    public MGPlayerScript PlayerScript;
    [SerializeField] private TextMeshProUGUI pointsUI, FinalScoreText, FinalScoreTitleText;
    public TextMeshProUGUI highScoreUI;
    [SerializeField] private MGLevelCreator LvCreator;
    [SerializeField] private WallsCreator WallCreator; 
    [SerializeField] private Transform Lava;
    [SerializeField] private GameObject meteors;
    [SerializeField] private AudioSource aus;
    [SerializeField] private AudioClip winSound;
    [SerializeField] private TextMeshProUGUI LOGUI;
    private float adTime;
    private bool canContinue = true;
    
    public int points;
    public bool isPause;
    public bool isJoystick;


    void Awake()
    {   
        // Frames are capped at 30 and time runs 10% fast. btnMenu and ResumeGame set timeScale
        // back to this 1.1.
        Application.targetFrameRate = 30;
        Time.timeScale *= 1.1f;
        //if there is no instance we would make the game object that contains
        //this script to be an instance
        if (instance == null){
            instance = this;
        }//if there is another instance that is not this destroy this game object
        else if (instance != this){
            Destroy(gameObject);
        }
        
        //check if player already played 
        //else save his highscore locly
        if (!PlayerPrefs.HasKey("HighScore")){
            PlayerPrefs.SetInt("HighScore", 0);
        }else{
            highScoreUI.text = "HIGH SCORE: " + PlayerPrefs.GetInt("HighScore");
        }

         if (!PlayerPrefs.HasKey("Paid")){
            PlayerPrefs.SetInt("Paid", 0);
        }
        // These ad handlers are removed again in OnDestroy.
        EasyMobile.Advertising.RewardedAdCompleted += RewardedAdCompletedHandler;
        EasyMobile.Advertising.RewardedAdSkipped += RewardedAdSkippedHandler;

    }

    void OnDestroy(){
        EasyMobile.Advertising.RewardedAdCompleted -= RewardedAdCompletedHandler;
        EasyMobile.Advertising.RewardedAdSkipped -= RewardedAdSkippedHandler;
    }

    public void SetHighScore(int score){
        PlayerPrefs.SetInt("HighScore", score);
        highScoreUI.text = "HIGH SCORE: " + PlayerPrefs.GetInt("HighScore");
    }
    
    // Update is called once per frame
    void Update(){}

    /// <summary>
    /// The score is the highest platNum seen. Reaching 12 and then landing on 9 keeps the score at
    /// 12.
    /// </summary>
    public void AddPoints(int platNum){
        //if platNum is higher than the points update the points
        if (platNum > points){
            points = platNum;
            pointsUI.text = "SCORE: " + points.ToString();
        }
    }

    public void PlayBtn(){
        GameUI.SetActive(true);
        MenuUI.SetActive(false);
        PlayerScript.enabled = true;
        if (isJoystick) {
            JoystickUI.SetActive(true);
        }
    }

    public void GameOver(){
        // Invoke calls HitStop by name after 0.7 s of scaled time, so a pause delays it.
        Invoke("HitStop", 0.7f);
    }

    private void HitStop(){
        // True means the continue has not been used this round, so the last-chance prompt is
        // offered. Otherwise the round ends at once.
        if (canContinue){
            LastChanceUI.SetActive(true);
        }else{
            ExitLastChance();
        }
    }

    public void ExitLastChance(){
        if (isJoystick){
            JoystickUI.SetActive(false);
        }
        // Set again here so the next round offers one continue.
        canContinue = true;
        LastChanceUI.SetActive(false);
        // DesplayAD decides for itself whether enough time has passed to show an ad.
        DesplayAD();
        FinalScoreUI.SetActive(true);
        FinalScoreText.text = points.ToString();
        //if new high score
        if (points > PlayerPrefs.GetInt("HighScore")){
            //save data
            PlayerPrefs.SetInt("HighScore", points);
            highScoreUI.text = "HIGH SCORE: " + points.ToString();
            //send hs to db
            StartCoroutine(DBManager.instance.SetHighScore(points));
            FinalScoreTitleText.text = "NEW HIGH SCORE!!!";
            aus.clip = winSound;
            aus.Play();
            // ReportScoreCallback reloads GPManager's list whether or not the report succeeded.
            EasyMobile.GameServices.ReportScore(points, "Babel Hero Leaderboard", ReportScoreCallback);
            EasyMobile.StoreReview.RequestRating();
        }else{
            FinalScoreTitleText.text = "SCORE: ";
        }    
    }

    private void ReportScoreCallback(bool isReported){
        //upadting leaderboard
        GPManager.instance.LoadLeaderboard();
    }
 
    public void btnRewordedAD(){
        // Cleared before the ad, so a second game over in the same round goes straight to the
        // final score.
        canContinue = false;
        LastChanceUI.SetActive(false);
        RewordedAD();
    }
    
    private void RewardedAdCompletedHandler(EasyMobile.RewardedAdNetwork network, EasyMobile.AdLocation location)
    {
        // Only a completed ad gives the continue; a skipped one ends the round.
        ResetPlayer();
    }

    //ad closed early: no last chance
    private void RewardedAdSkippedHandler(EasyMobile.RewardedAdNetwork network, EasyMobile.AdLocation location)
    {
        ExitLastChance();
    }

    private void ResetPlayer(){
        PlayerScript.gameObject.SetActive(true);
        PlayerScript.Continue();
    }
    
    private void RewordedAD(){
        bool desplayAd = EasyMobile.Advertising.IsRewardedAdReady();
        if (desplayAd) {
            EasyMobile.Advertising.ShowRewardedAd();
            // Stamping adTime here also holds back the next interstitial in DesplayAD for 180 s.
            adTime = Time.time;
        }else{
            // With no rewarded ad ready, the player gets the continue anyway.
            ResetPlayer();
        }
    }

    private void DesplayAD(){
        // adTime starts at 0, so no interstitial is shown until 180 s of scaled game time have
        // passed since start.
        if (Time.time - adTime > 180){
            adTime = Time.time;
            //desplaying a new ad every 3 min
            bool desplayAd = EasyMobile.Advertising.IsInterstitialAdReady();
            if (desplayAd) {
                EasyMobile.Advertising.ShowInterstitialAd();
            }       
        }
    }

    public void btnRestart(){
        isPause = false;
        // Disable final score ui
        FinalScoreUI.SetActive(false);
        if (isJoystick) {
            JoystickUI.SetActive(true);
        }
        Restart();
    }

    public void btnMenu(){
        isPause = false;
        // Restores the 1.1 scale in case the menu was opened from the pause screen.
        Time.timeScale = 1.1f;
        //Disable game ui, pause ui
        GameUI.SetActive(false);
        PauseMenuUI.SetActive(false);
        // Enable menu ui
        MenuUI.SetActive(true);
        FinalScoreUI.SetActive(false);
        //desable player shiping
        PlayerScript.enabled = false;
        Lava.position = new Vector3(Lava.position.x, -23, Lava.position.z);
        meteors.SetActive(false);
        //Reset game
        Restart();
    }

    //Reset points, player pos, landing, and Level creator
    private void Restart(){
        //Reset player pos
        PlayerScript.gameObject.SetActive(true);
        PlayerScript.ResetPos();
        // Reset points and Point ui
        points = 0;
        pointsUI.text = "SCORE: " + points.ToString();
        LvCreator.Reset();
        WallCreator.Reset();
        Lava.position = new Vector3(Lava.position.x, -23, Lava.position.z);
        meteors.SetActive(false);
    }

    public void TogleControl(){
        isJoystick = !isJoystick;
    }

     // Pause Game
    public void PauseGame()
    {
        isPause = true;
        PauseMenuUI.SetActive(true);
        // timeScale 0 freezes Time.time, deltaTime-based motion and pending Invoke calls until
        // ResumeGame sets it back to 1.1.
        Time.timeScale = 0f;
    }

    public void ResumeGame()
    {
        isPause = false;
        PauseMenuUI.SetActive(false);
        Time.timeScale = 1.1f;
    }

    public void WriteLog(string text){
        // Each entry gets a trailing comma, and the text is never cleared, so the log grows for
        // the whole session.
        LOGUI.text += (text + ", ");
    }


    /// options menu

    public void btnOptions(){
        MenuBottons.SetActive(false);
        OptionsMenu.SetActive(true);
    }

    public void btnOptionsBack(){
        MenuBottons.SetActive(true);
        OptionsMenu.SetActive(false);
    }


}
