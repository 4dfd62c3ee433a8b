// A plain stand-in for the ad service. With no network, a rewarded video is ready and watched to its
// end at once, which grants the reward; while the environment variable S_ADS_NO_VIDEO is set, no
// video is ready.
using System;
using UnityEngine;

public class S_Ads
{
    public static S_Ads instance = new S_Ads();
    public static S_Rewardedvideo reward_obj;

    public bool ShowRewardedVideo()
    {
        if (Environment.GetEnvironmentVariable("S_ADS_NO_VIDEO") != null)
        {
            return false;
        }
        MonoBehaviour.print("rewarded video");
        reward_obj.RewardSuccess();
        return true;
    }
}
