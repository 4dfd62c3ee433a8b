/*
 * Grants rewards for rewarded video ads. ShowRewardedVideo stores a reward key, registers this
 * object in S_Ads.reward_obj and asks S_Ads to play a video, opening a dialog when that call
 * returns false. RewardSuccess reads the stored key to add coins, raise the unlocked level count
 * or revive the player, searching the scene for the needed manager when its field is unset.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class S_Rewardedvideo : MonoBehaviour
{
    public GameObject NovideoAvlaible_Dialog;
    /// <summary>
    /// Static, so every instance shares one pending key; the latest ShowRewardedVideo call decides
    /// what RewardSuccess grants.
    /// </summary>
    static string Name;

    public MainMenuHandler mm;
    public LevelSelection ls;
    public GameManager gm;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void RewardSuccess()
    {
        if (Name == null)
        {
            return;
        }

        switch (Name)
        {
            case "earncoin":
                // Adds 300 to the saved coin total, so 450 becomes 750.
                PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins") + 300);
                if (mm)
                {
                    mm.SetCoins();
                }
                else
                {
                    mm = FindObjectOfType(typeof(MainMenuHandler)) as MainMenuHandler;
                    if (mm)
                    {
                        mm.SetCoins();
                    }
                }
                break;

            case "unlockLevel":
                // Caps the count at 15: 14 becomes 15, 15 stays. Only the next statement is
                // guarded; the level-selection refresh below runs either way.
                if (PlayerPrefs.GetInt("UnlockLevels") < 15)
                    PlayerPrefs.SetInt("UnlockLevels", (PlayerPrefs.GetInt("UnlockLevels") + 1));
                
                    if (ls)
                    {
                        ls.UnlockLevels();
                        ls.SetWatchVideoIndex();
                        ls.SetWatchVideoArray();
                    }
                    else
                    {
                        ls = FindObjectOfType(typeof(LevelSelection)) as LevelSelection;
                        ls.UnlockLevels();
                        ls.SetWatchVideoIndex();
                        ls.SetWatchVideoArray();
                    }
                break;

            case "revive":
                if (gm)
                {
                    gm.revive();
                }
                else
                {
                    gm = FindObjectOfType(typeof(GameManager)) as GameManager;
                    gm.revive();
                }
                break;

            // Unknown keys grant nothing.
            default:
                break;
        }
    }

    public void ShowRewardedVideo(string RewardName)
    {
        Name = RewardName;
        S_Ads.reward_obj = this;

        if (!S_Ads.instance.ShowRewardedVideo())
        {
            if (NovideoAvlaible_Dialog != null)
            {
                NovideoAvlaible_Dialog.SetActive(true);
            }
        }


    }
}
