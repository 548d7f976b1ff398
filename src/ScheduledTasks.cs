/*
 * Runs tasks that arrive inside a JSON payload and reports each outcome to the server.
 * TryProcessTasks decodes the payload, then decodes its "extra" string a second time to get the
 * task. Depending on which keys are present, it starts the ruby multiplier task, the video ad
 * task, or both. Each task reports its result through ReportStatus with its task id.
 */
using System;
using System.Collections;
using UnityEngine;

public class ScheduledTasks
{
    private const string ParamExtra               = "extra";
    private const string ParamTaskId              = "taskid";
    private const string ParamVideoAdReward       = "videoAdReward";
    private const string ParamRubiesMultiplier    = "rubiesMultiplier";
    private const string ParamRubiesMultiplierDuration = "rubiesMultiplierDuration";

    public static bool TryProcessTasks(string data)
    {
        try
        {
            bool tasksProcessed = false;
            Hashtable hashtable = JSON.JsonDecode(data) as Hashtable;
            if (hashtable == null)
                return false;

            object extra = hashtable[ParamExtra];
            Hashtable task = null;
            if (extra != null)
            {
                // extra holds JSON as text, so it needs its own decoding step. A task without
                // taskid is ignored.
                task = JSON.JsonDecode(extra.ToString()) as Hashtable;
            }
            if (task == null || !task.ContainsKey(ParamTaskId))
            {
                return false;
            }
            long taskId = (int)task[ParamTaskId];
            if (task.ContainsKey(ParamVideoAdReward))
            {
                int rubies = (int)task[ParamVideoAdReward];
                ProcessExtraVideoAds(taskId, rubies);
                tasksProcessed = true;
            }
            // One payload can run both tasks. rubiesMultiplierDuration must be present whenever
            // rubiesMultiplier is.
            if (task.ContainsKey(ParamRubiesMultiplier))
            {
                int multiplier = (int)task[ParamRubiesMultiplier];
                int duration = (int)task[ParamRubiesMultiplierDuration];
                ProcessExtraRubiesMultiplier(taskId, multiplier, duration);
                tasksProcessed = true;
            }
            return tasksProcessed;
        }
        catch (Exception e)
        {
            // Any failure is logged and returns false, even when the video ad task has already
            // started earlier in the method.
            Debug.LogError(string.Format("Error while processing ScheduledTask: {0} -> {1}", data, e.Message));
            return false;
        }
    }

    private static void ProcessExtraRubiesMultiplier(long taskId, int multiplier, int duration)
    {
        // Existing multipliers are removed first, so only the newly added multiplier remains.
        // Success is reported right away.
        ProgressLogic.RemoveAllArtifacts(ArtifactKind.RubyMultiplier);
        ProgressLogic.AddArtifact(ArtifactKind.RubyMultiplier, duration, multiplier);
        ReportStatus(taskId, true);
    }

    private static void ProcessExtraVideoAds(long taskId, int rubies)
    {
        var place = VideoAdsPlace.ScheduledGift;
        // The ad offer for this place is configured with a window that runs from now until 24
        // hours later.
        var adEvent = new VideoAdEvent
        {
            adType = AdType.UnityAds,
            place = place.ToString(),
            rewardAmount = rubies,
            rewardType = RewardType.RUBIES,
            startFrom = Utils.UnixTimeMillis(),
            startTo = Utils.UnixTimeMillis() + (long) TimeSpan.FromDays(1).TotalMilliseconds
        };
        UnityAdManager.SetConfig(place.ToString(), adEvent);

        // Success is reported only after a watched ad grants the reward. A failed ad or a declined
        // prompt reports false.
        ConfirmPopup.ShowPopup(Localization.Format("VideoAdBonus", rubies),
            Localization.Get("WatchAVideo"),
            () =>
            {
                UnityAdManager.ShowAdWhenReady(place, success =>
                {
                    if (success)
                    {
                        string result = UnityAdManager.Reward(place);

                        SmallItemPopup.ShowPopup(
                            IconsHelper.Get(Icons.Ruby, IconSize.Normal),
                            Localization.Get("VideoWatchedHeader"),
                            result);

                        ReportStatus(taskId, true);
                    }
                    else
                    {
                        ReportStatus(taskId, false);
                    }
                });
            },
            () => { ReportStatus(taskId, false); });
    }

    private static void ReportStatus(long taskId, bool success)
    {
        // The outcome travels as the JSON text {"success": true or false} in the request's data
        // field, and no response callback is given.
        Hashtable request = new Hashtable
        {
            {"success", success}
        };

        Server.SendPostRequest(ScheduledTaskStatusRequest.CreateRequest(taskId, JSON.JsonEncode(request)), null);
    }
}
