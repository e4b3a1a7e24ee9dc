/*
 * Drives the home scene. It shows the saved best score, keeps the title and play button hidden
 * until level loading finishes, loads the game scene, and opens a store page chosen by platform.
 */
using UnityEngine;
using AnimationOrTween;

public class HomeGameManager : MonoBehaviour
{
    public void LoadGameScene()
    {
        Application.LoadLevel("Scene1");
    }

    /// <summary>
    /// Android and iPhone open their store pages; every other platform opens the website.
    /// </summary>
    public void OpenRatePage()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Games&hl=en");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("https://itunes.apple.com/lc/artist/sample-games/idYOUR_ARTIST_ID");
        }
        else
        {
            Application.OpenURL("http://www.samplegames.example");
        }
    }

    public Transform TitleParent;
    public Transform PlayButtonParrent;

    void Awake()
    {
        TitleParent = GameObject.Find("UIRoot/TitleParent").transform;
        PlayButtonParrent = GameObject.Find("UIRoot/PlayButtonParent").transform;

        TitleParent.gameObject.SetActive(false);
        PlayButtonParrent.gameObject.SetActive(false);

        // Reads the same key GameManager writes and shows 0 if none is saved.
        GameObject.Find("UIRoot/BestScoreIcon/BestScoreLabel").GetComponent<UILabel>().text = "" + PlayerPrefs.GetInt("HighScore");

        CheckForSceneLoaded();
    }

    /// <summary>
    /// Polls every 0.1 s while Application.isLoadingLevel is true, then reveals the title and play
    /// button once.
    /// </summary>
    void CheckForSceneLoaded()
    {
        if (Application.isLoadingLevel)
        {
            Invoke("CheckForSceneLoaded", 0.1f);
            return;
        }

        TitleParent.gameObject.SetActive(true);
        PlayButtonParrent.gameObject.SetActive(true);


        return;
    }

}
