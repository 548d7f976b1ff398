/*
 * Collects game statistics in one static queue and sends them as a single GameUpdate to every
 * reporter listed in the setup. Init builds the reporters once. Add only queues, while Flush
 * delivers the queue and clears it when statistics are enabled and the network is reachable. Error
 * feeds log messages in, filtered by the setup's statistic level and deduplicated. With maxCount
 * at zero, Apply flushes whenever anything is queued.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StatisticCollector
{
	private const int maxCount = 0;
	private static List<GameStat> requests = new List<GameStat>(maxCount);
	/// <summary>
	/// Holds type plus message for each error already queued. Nothing here removes entries, so each
	/// distinct message is sent once.
	/// </summary>
	private static HashSet<string> reportedErrors = new HashSet<string>();
	private static List<AbstractStatisticReporter> reporters = new List<AbstractStatisticReporter>();

	private static bool initilized;

	public static void Init ()
	{
        if (initilized)
        {
            return;
        }
		string ip = Network.player.ipAddress;
		// A matching local IP disables statistics and returns without marking initialization done.
		if (ip.StartsWith(The.setup.ignoreIp))
		{
			The.setup.statisticEnabled = false;
			return;
		}

		foreach (var statisticsKind in The.setup.statisticsKind)
		{
			var reporter = CreateReporter(statisticsKind);
			// Reporters whose Init threw come back null and are skipped.
			if (reporter != null)
			{
				reporters.Add(reporter);
			}
		}
	    initilized = true;
	}

    private static AbstractStatisticReporter CreateReporter(StatisticsKind kind)
    {
        AbstractStatisticReporter reporter = null;

        try
        {
            switch (kind)
            {
                case StatisticsKind.Splunk:
                    reporter = new SplunkUdpReporter();
                    reporter.Init();
                    Debug.Log("Statistic enabled");
                    break;
                case StatisticsKind.Kakao:
                    reporter = new KakaoStatisticReporter();
                    reporter.Init();
                    break;
                case StatisticsKind.PHP:
                    reporter = new PhpReporter();
                    reporter.Init();
                    break;
                case StatisticsKind.Firebase:
                    reporter = new FirebaseReporter();
                    reporter.Init();
                    break;
                default:
                    // Unknown kinds get a placeholder reporter, and Init is not called on it.
                    reporter = new EmptyStatisticCollector();                        
                    Debug.Log("Statistic disabled for flash"); 
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.Log("Failed to init stat client:" + e);

            // The partly built reporter is shut down and null is returned.
            if (reporter != null)
            {
                reporter.Shutdown();
                reporter = null;
            }
        }
        return reporter;
    }

	public static void  Apply ()
	{
		if (requests.Count > maxCount) 
		{
			Flush ();
		}
	}

	public static void  Flush ()
	{
		// When statistics are disabled or the device is offline, the queue is kept rather than
		// cleared, so stats wait for a later flush.
		if (The.setup.statisticEnabled && (Application.internetReachability != NetworkReachability.NotReachable))
		{
			if (requests.Count == 0)
			{
				return;
			}
			var gameUpdate = new GameUpdate(requests, Auth.GetClientUid());
			foreach (var reporter in reporters)
			{
				reporter.Write(gameUpdate);
			}
			requests.Clear();
		}
	}
    public static void SetUserId(string userId)
    {
        foreach (var reporter in reporters)
        {
            reporter.SetUserId(userId);
        }
    }

    public static void Add(GameStat  stat)
	{
		requests.Add(stat);
	}

	public static void Error(LogType type, string logString, string stackTrace, bool flush)
	{
		if (Application.isEditor) {
			return;
		}

		// A higher levelOfStatistic lets more types through: Log needs 3, Warning 2, Error 1,
		// Exception 0. For example, at level 1 errors and exceptions are reported while warnings
		// and logs are dropped.
		if (The.setup.levelOfStatistic < 3 && type == LogType.Log) {
			return;
		}

		if (The.setup.levelOfStatistic < 2 && type == LogType.Warning) {
			return;
		}

		if (The.setup.levelOfStatistic < 1 && type == LogType.Error) {
			return;
		}

		if (The.setup.levelOfStatistic < 0 && type == LogType.Exception) {
			return;
		}

		if (The.setup.statisticEnabled)
		{
            if (!initilized)
            {
                Init();
            }
            // Without any reporter, the message is neither queued nor remembered as reported.
            if (reporters.Count > 0)
			{
			    // The key ignores the stack trace, so the same message raised from elsewhere
			    // counts as a duplicate.
			    if (reportedErrors.Contains(type + logString))
			    {
			        return;
			    }
			    reportedErrors.Add(type + logString);
                requests.Add(new ErrorEvent(type.ToString(), logString, stackTrace));
				if (flush)
				{
					Flush();
				}
				else
				{
					Apply();
				}
			}
		}
	}
	
	
	public static void SendEventHit(string eventCategory, string eventAction, string eventLabel = null, int eventValue = -1) 
	{
		// Event hits go out only on Android and iOS, when enabled in the setup and the tracker
		// exists.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			if (The.setup.logAnalytics)
            {
				if (Analytics.gua != null) 
				{
					Debug.Log("Send event hit: " + eventCategory + " " + eventAction + " " + eventLabel + " " + eventValue);
					Analytics.gua.sendEventHit(eventCategory, eventAction, eventLabel, eventValue);
				}
			}
		}
	}

	public static void SupportEvent(string message, bool flush = true)
	{
		LevelStat stat = new LevelStat
		{
			score = 0,
			stars = 0,
			comment = message,
			win = false, 
			wasCompleted = false, 
			usedBoosters = 0,
			raw = string.Format (message, The.config != null ? The.config.bundleID : "Unknown")
		};

		Add(stat);
		
		if(flush)
		{
			Flush();
		}
	}
}
