// Stand-in for the ad service (and the leaderboard behind UploadScore): no network, everything succeeds at once.
using System;
using System.Collections.Generic;

public class AdsManager
{
    private static AdsManager instance;
    public readonly Dictionary<int, int> scores = new Dictionary<int, int>();
    public bool banner;
    public int interstitials;

    public static AdsManager Instance => instance ?? (instance = new AdsManager());

    public void ShowBanner()
    {
        banner = true;
    }

    public void HideBanner()
    {
        banner = false;
    }

    public void ShowInterstitial(Action<bool> callback)
    {
        interstitials++;
        if (callback != null)
        {
            callback(true);
        }
    }

    public bool IsReadyRewardedVideo() => true;

    public void UploadScore(int board, int score)
    {
        if (!scores.TryGetValue(board, out int best) || score > best)
        {
            scores[board] = score;
        }
    }
}
