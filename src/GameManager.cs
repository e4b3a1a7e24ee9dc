/*
 * Runs one round of the game as a scene singleton that holds score, hearts, level and speed, and
 * shows or hides UI panels for each GameMode. Start shows the stored best score and calls
 * SetGameModeBefore. That method stops the spawner, sets gSpeed to 0 and uses Invoke to schedule a
 * 3-2-1 countdown. The countdown ends in SetGameModePlaying, which copies gSpeedBuffer back into
 * gSpeed and restarts the spawner. Pickup scripts call AddScore, ReduceHeart and the power-up
 * methods through Instance. Losing the last heart passes through PreAfter and, 0.2 s later,
 * reaches After or BestScoreAfter, which writes the new high score to PlayerPrefs.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can use it only after this object has awoken; a second
    /// GameManager would replace it.
    /// </summary>
    public static GameManager Instance; //Singleton 

    /// <summary>
    /// Before covers the countdown, and PreAfter is the 0.2 s gap before the score board is chosen.
    /// </summary>
    public enum GameMode { Before, Playing, Pause, PreAfter, BestScoreAfter , After};
    public int gScore;	// current score
    public GameMode gameMode = GameMode.Before;	//current game mode
    public int heartNumber = 3;
    public int gLevel = 1;
    public float gSpeed = 1.0f;	//game speed
    /// <summary>
    /// Holds the speed to resume with, because gSpeed is set to 0 in Before, Pause and PreAfter.
    /// </summary>
    float gSpeedBuffer = 1.0f;	//game speed buffer()
    public float fFallingSpeed = 1.0f;	//fruit falling speed
    private float flashingDelay;	//flashing delay time between current time and the time of flashing;

    public float levelDelay = 2.4f;	//delay time that split one level to two levels
    public float spawnDelayPercent = 0.6f;	//Spawner spawn gaps decreasing based on speed
    public float defaultFlashingDelay = 0.3f;	//flashing transparency by speed of color alpha
    public float spawnerSpeed = 2f; //spawn speed of spawner

    public Transform UIRoot;
    public Transform RetryButton;
    public Transform PauseButton;
    public Transform BestScoreLabel;
    public Transform CurrentScoreLabel;
    public Transform ScoreBoard;
    public Transform ScoreBoardBestScoreLabel;
    public Transform ScoreBoardCurrentScoreLabel;
    public Transform GraySheet;
    public Transform ResumeButton;
    public Transform WhiteSheet;
    public Transform Counter;
    public Transform UIRootCamera;
    public Transform Heart1;
    public Transform Heart2;
    public Transform Heart3;
    public Transform FruitSpawner;
    public Transform Basket;
    public Transform BasketMagnet;
    public AudioClip explosionSound;
    public AudioClip scoreSound;


    private float spawnDelay = 0.4f; // delay to avoid spawning too many too fast
    /// <summary>
    /// HomeGameManager reads the same "HighScore" literal, so both must stay equal.
    /// </summary>
    private string highScorePlayerPrefsKey = "HighScore";
    private AudioListener audioListener;

    private void Awake()
    {
        Instance = this;

        // The object named "Camera" must carry the AudioListener and also an AudioSource, which
        // plays the explosion and score sounds.
        audioListener = GameObject.Find("Camera").GetComponent<AudioListener>();

        GetGameObjects();
        // GetGameObjects must run first to fill UIRootCamera; the shake tween is disabled so it
        // does not play on load, and ReduceHeart restarts it.
        UIRootCamera.GetComponent<TweenPosition>().enabled = false;


        FruitSpawner = GameObject.Find("Spawner").transform;
        Basket = GameObject.Find("Basket").transform;
        BasketMagnet = Basket.FindChild("BasketMagnet");
        BasketMagnet.gameObject.SetActive(false);
        Counter.gameObject.SetActive(false);
    }

    private void Start()
    {
        // PlayerPrefs.GetInt returns 0 when no high score has been saved yet.
        BestScoreLabel.GetComponent<UILabel>().text = "" + PlayerPrefs.GetInt(highScorePlayerPrefsKey);
        CurrentScoreLabel.GetComponent<UILabel>().text = "0";
        SetGameModeBefore();
    }

    void Update()
    {
        
    }

    public void FlashWhiteSheet()
    {
        WhiteSheet.GetComponent<WhiteSheetControl>().Flash();
    }


    /// <summary>
    /// Paths are relative to UIRoot; a renamed child leaves its field null, and the first use then
    /// throws.
    /// </summary>
    private void GetGameObjects()
    {
        UIRoot = GameObject.Find("UIRoot").transform;
        RetryButton = UIRoot.FindChild("UILayerPanel/RetryButton");
        PauseButton = UIRoot.FindChild("UILayerPanel/PauseButton");
        BestScoreLabel = UIRoot.FindChild("UILayerPanel/BestScoreIcon/BestScoreLabel");
        CurrentScoreLabel = UIRoot.FindChild("UILayerPanel/CurrentScoreLabel");
        ScoreBoard = UIRoot.FindChild("UILayerPanel/ScoreBoard");
        ScoreBoardBestScoreLabel = UIRoot.FindChild("UILayerPanel/ScoreBoard/BestScoreLabel");
        ScoreBoardCurrentScoreLabel = UIRoot.FindChild("UILayerPanel/ScoreBoard/CurrentScoreLabel");
        GraySheet = UIRoot.FindChild("UILayerPanel/GraySheet");
        ResumeButton = UIRoot.FindChild("UILayerPanel/TapToResume");
        WhiteSheet = UIRoot.FindChild("UILayerPanel/WhiteSheet");
        Counter = UIRoot.FindChild("UILayerPanel/Counter");
        UIRootCamera = UIRoot.FindChild("Camera");
        Heart1 = UIRoot.FindChild("Heart1");
        Heart2 = UIRoot.FindChild("Heart2");
        Heart3 = UIRoot.FindChild("Heart3");
    }

    /// <summary>
    /// Each mode method starts from this full set and hides what it does not need. WhiteSheet,
    /// Counter and the hearts are not touched here.
    /// </summary>
    private void TurnOnAllGameObjects()
    {
        UIRoot.gameObject.SetActive(true);
        RetryButton.gameObject.SetActive(true);
        PauseButton.gameObject.SetActive(true);
        BestScoreLabel.gameObject.SetActive(true);
        CurrentScoreLabel.gameObject.SetActive(true);
        ScoreBoard.gameObject.SetActive(true);
        ScoreBoardBestScoreLabel.gameObject.SetActive(true);
        ScoreBoardCurrentScoreLabel.gameObject.SetActive(true);
        GraySheet.gameObject.SetActive(true);
        ResumeButton.gameObject.SetActive(true);
    }

    private void TurnOnWhiteSheet()
    {
        // ResetToBeginning before Play restarts the fade even if the previous one is still
        // running.
        WhiteSheet.GetComponent<TweenAlpha>().ResetToBeginning();
        WhiteSheet.GetComponent<TweenAlpha>().Play();
    }

    private void TurnOffWhiteSheet()
    {
        WhiteSheet.gameObject.SetActive(false);
    }

    public void SetGameModeBefore()
    {
        gameMode = GameMode.Before;
        FruitSpawner.GetComponent<SpawnerControl>().turnSpawnerOff();
        gSpeed = 0;
        TurnOnAllGameObjects();
        GraySheet.gameObject.SetActive(false);
        ScoreBoard.gameObject.SetActive(false);
        RetryButton.gameObject.SetActive(false);
        ResumeButton.gameObject.SetActive(false);
        Counter.gameObject.SetActive(false);

        // Pending countdown calls are cancelled first, so a repeated call, for example from
        // AddLevel, restarts the countdown instead of interleaving two of them.
        CancelInvoke("SetCountTo3");
        CancelInvoke("SetCountTo2");
        CancelInvoke("SetCountTo1");
        CancelInvoke("SetGameModePlaying");

        // Timeline: "3" at 0 s, "2" at 1 s, "1" at 2 s, and play starts at 3 s.
        Invoke("SetCountTo3", 0f);
        Invoke("SetCountTo2", 1f);
        Invoke("SetCountTo1", 2f);
        Invoke("SetGameModePlaying", 3f);
    }

    /// <summary>
    /// Only this step activates Counter; the "2" and "1" steps just change its text and rely on it
    /// already being visible.
    /// </summary>
    private void SetCountTo3()
    {
        Counter.gameObject.SetActive(true);
        Counter.GetComponent<UILabel>().text = "3";
    }
    private void SetCountTo2()
    {
        Counter.GetComponent<UILabel>().text = "2";
    }
    private void SetCountTo1()
    {
        Counter.GetComponent<UILabel>().text = "1";
    }

    public void SetGameModePlaying()
    {
        gameMode = GameMode.Playing;
        FruitSpawner.GetComponent<SpawnerControl>().turnSpawnerOn();
        // Restores the buffered speed, so a level increase made during the countdown takes effect
        // here.
        gSpeed = gSpeedBuffer;
        TurnOnAllGameObjects();
        GraySheet.gameObject.SetActive(false);
        ScoreBoard.gameObject.SetActive(false);
        RetryButton.gameObject.SetActive(false);
        ResumeButton.gameObject.SetActive(false);
        Counter.gameObject.SetActive(false);
    }

    /// <summary>
    /// GraySheet and ResumeButton stay visible in this mode, because nothing hides them after
    /// TurnOnAllGameObjects.
    /// </summary>
    public void SetGameModePause()
    {
        gameMode = GameMode.Pause;
        FruitSpawner.GetComponent<SpawnerControl>().turnSpawnerOff();
        gSpeed = 0;
        TurnOnAllGameObjects();
        ScoreBoard.gameObject.SetActive(false);
        RetryButton.gameObject.SetActive(false);

    }

    private void SetGameModeAfter()
    {
        gameMode = GameMode.After;

        TurnOnAllGameObjects();
        GraySheet.gameObject.SetActive(false);
        ResumeButton.gameObject.SetActive(false);

        ScoreBoardCurrentScoreLabel.GetComponent<UILabel>().text = "" + gScore;
        // Shows the larger of this score and the stored best; the stored value is not changed in
        // this branch.
        ScoreBoardBestScoreLabel.GetComponent<UILabel>().text = "" + Mathf.Max(gScore, PlayerPrefs.GetInt(highScorePlayerPrefsKey));

        ScoreBoard.FindChild("NewBestScoreIcon").gameObject.SetActive(false);
    }

    private void SetGameModeBestScoreAfter()
    {
        // The new score is saved first, so the Max below equals gScore. Unlike SetGameModeAfter,
        // NewBestScoreIcon is not hidden here.
        PlayerPrefs.SetInt(highScorePlayerPrefsKey, gScore);
        gameMode = GameMode.BestScoreAfter;
        TurnOnAllGameObjects();
        GraySheet.gameObject.SetActive(false);
        ResumeButton.gameObject.SetActive(false);

        ScoreBoardCurrentScoreLabel.GetComponent<UILabel>().text = "" + gScore;
        ScoreBoardBestScoreLabel.GetComponent<UILabel>().text = "" + Mathf.Max(gScore, PlayerPrefs.GetInt(highScorePlayerPrefsKey));
    }

    public void SetGameModePreAfter()
    {
        gameMode = GameMode.PreAfter;
        FruitSpawner.GetComponent<SpawnerControl>().turnSpawnerOff();
        gSpeed = 0;

        // The comparison is strict, so a tie (score 12, stored 12) goes to SetGameModeAfter and
        // does not save.
        if (gScore > PlayerPrefs.GetInt(highScorePlayerPrefsKey))
        {
            Invoke("SetGameModeBestScoreAfter", 0.2f);
        }
        else
        {
            Invoke("SetGameModeAfter", 0.2f);
        }
    }

    /// <summary>
    /// Trace: 3→2 hides Heart3, 2→1 hides Heart2, and 1→0 hides Heart1 and ends the round. Any call
    /// at 0 or below repeats the PreAfter transition.
    /// </summary>
    public void ReduceHeart(int num)
    {
        heartNumber--;

        audioListener.GetComponent<AudioSource>().PlayOneShot(explosionSound);


        // Restarts the UI camera's position tween, which shakes the view on each hit.
        TweenPosition tw = UIRootCamera.GetComponent<TweenPosition>();
        tw.ResetToBeginning();
        tw.Play();

        TurnOnWhiteSheet();

        if (heartNumber <= 0)
        {
            SetGameModePreAfter();

            Heart1.gameObject.SetActive(false);
        }
        else if(heartNumber == 1)
        {
            Heart2.gameObject.SetActive(false);
        }
        else if (heartNumber == 2)
        {
            Heart3.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Playing goes to Pause. From Pause, a faster countdown runs (0, 0.5, 1, 1.5 s). gameMode
    /// stays Pause until it ends, so pressing again restarts the countdown. In any other mode the
    /// press does nothing.
    /// </summary>
    public void PauseButtonPressed()
    {
        if (gameMode == GameMode.Playing)
        {
            SetGameModePause();
        }
        else if (gameMode == GameMode.Pause)
        {
            CancelInvoke("SetCountTo3");
            CancelInvoke("SetCountTo2");
            CancelInvoke("SetCountTo1");
            CancelInvoke("SetGameModePlaying");

            Invoke("SetCountTo3", 0f);
            Invoke("SetCountTo2", 0.5f);
            Invoke("SetCountTo1", 1.0f);
            Invoke("SetGameModePlaying", 1.5f);
        }
    }

    public void RetryButtonPressed()
    {

        // Loads the Home scene by name, which discards this round's state; the scene must be in
        // the build settings.
        Application.LoadLevel("Home");
    }


    /// <summary>
    /// Each level adds 1 to gSpeed and to gSpeedBuffer, which the countdown restores, 0.2 to
    /// spawnerSpeed and 0.5 to fFallingSpeed, then a countdown starts 2 s later.
    /// </summary>
    public void AddLevel()
    {
        gLevel++;
        gSpeed++;
        gSpeedBuffer++;
        spawnerSpeed += 0.2f;
        fFallingSpeed += 0.5f;

        // Example: gSpeedBuffer goes from 1 to 2. gSpeed becomes 2 at once, drops to 0 at 2 s when
        // SetGameModeBefore runs, and returns to 2 at 5 s.
        Invoke("SetGameModeBefore", 2.0f);
    }

    public float GetSpawnDelay()
    {
        return this.spawnDelay;
    }

    public float GetLevelDelay()
    {
        return levelDelay;
    }

    /// <summary>
    /// Runs in any mode; the scale tween is reset before playing so rapid catches each pop the
    /// label.
    /// </summary>
    public void AddScore()
    {

        gScore++;
        audioListener.GetComponent<AudioSource>().PlayOneShot(scoreSound);

        CurrentScoreLabel.GetComponent<UILabel>().text = "" + gScore;
        
        CurrentScoreLabel.GetComponent<TweenScale>().ResetToBeginning();
        CurrentScoreLabel.GetComponent<TweenScale>().Play();
    }

    public GameMode GetGameMode()
    {
        return gameMode;
    }

    public void TurnOnBasketMagnet()
    {
        // Cancelling the pending turn-off lets a second pickup give a full 5 s from the latest
        // catch, instead of ending at the first timer.
        CancelInvoke("TurnOffBasketMagnet");
        BasketMagnet.gameObject.SetActive(true);
        Invoke("TurnOffBasketMagnet", 5f);
    }

    public void TurnOffBasketMagnet()
    {
        BasketMagnet.gameObject.SetActive(false);
    }

    public void TurnOnMegaStar()
    {
        // Same timer rule as the magnet: each pickup resets the 5 s MegaStar period.
        CancelInvoke("TurnOffMegaStar");
        Basket.GetComponent<BasketControl>().TurnOnMegaStar();
        Invoke("TurnOffMegaStar", 5f);
    }

    public void TurnOffMegaStar()
    {
        Basket.GetComponent<BasketControl>().TurnOffMegaStar();
    }
}
