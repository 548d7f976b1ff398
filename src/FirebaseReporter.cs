/*
 * Forwards game statistics to Firebase Analytics, turning each stat's JSON fields into event
 * parameters. Nothing is logged until SetUserId receives a non-empty id and the Firebase
 * dependency check passes. Before that, Write queues up to 25 stats and drops the rest. After a
 * successful initialization the queue is replayed through LogEvent and emptied, and later stats go
 * straight to Firebase. Purchase stats use Firebase's ecommerce purchase event, and others use
 * their own type name.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using Firebase;
using Firebase.Analytics;
using UnityEngine;
using Parameter = Firebase.Analytics.Parameter;

public class FirebaseReporter : AbstractStatisticReporter
{
    private string userId;
    private bool firebaseInitialized;
    private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;
    private readonly List<GameStat> events = new List<GameStat>();
    private readonly int maxCount = 25;

    public override void Write(GameUpdate gameUpdate)
    {
        foreach (var stat in gameUpdate.stats)
        {
            if (firebaseInitialized)
            {
                if (stat is PurchaseEventStat)
                {
                    LogEvent(stat, FirebaseAnalytics.EventEcommercePurchase);
                }
                else
                {
                    LogEvent(stat);
                }
            }
            else
            {
                // With maxCount 25, the first 25 stats written before initialization are kept, and
                // the 26th and later are dropped with an error log.
                if (events.Count < maxCount)
                {
                    events.Add(stat);
                }
                else
                {
                    Debug.LogError("Firebase No UserId was provided during Analytics initialization, events dropped");
                }
            }
        }
    }

    /// <summary>
    /// Firebase setup starts from SetUserId, not here.
    /// </summary>
    public override void Init()
    {
    }

    public override void Shutdown()
    {
    }

    private void InitializeFirebase()
    {
        dependencyStatus = FirebaseApp.CheckDependencies();

        if (dependencyStatus != DependencyStatus.Available)
        {
            // Asks Firebase to repair missing dependencies and checks again in the continuation.
            // Only a successful recheck initializes; otherwise the queue stays unsent.
            FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                dependencyStatus = FirebaseApp.CheckDependencies();
                if (dependencyStatus == DependencyStatus.Available)
                {
                    FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
                    FirebaseAnalytics.SetUserProperty(FirebaseAnalytics.UserPropertySignUpMethod, "Google");
                    FirebaseAnalytics.SetUserId(userId);
                    // The flag is set before flushing so that stats arriving from then on are
                    // logged directly instead of being queued.
                    firebaseInitialized = true;
                    FlushQueuedLogs();
                }
                else
                {
                    Debug.LogError("Could not resolve all Firebase dependencies: " + dependencyStatus);
                }
            });
        }
        else
        {
            FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
            FirebaseAnalytics.SetUserProperty(FirebaseAnalytics.UserPropertySignUpMethod, "Google");
            FirebaseAnalytics.SetUserId(userId);
            firebaseInitialized = true;
            FlushQueuedLogs();
        }
    }

    public override void SetUserId(string userIdParam)
    {
        // Null or empty ids are rejected and Firebase stays uninitialized, so stats keep queueing
        // up to the limit.
        if (!string.IsNullOrEmpty(userIdParam))
        {
            userId = userIdParam;
            InitializeFirebase();
        }
        else
        {
            Debug.LogError("UserId provided during Analytics initialization is invalid");
        }
    }

    private void FlushQueuedLogs()
    {
        FirebaseAnalytics.SetUserId(userId);
        foreach (var stat in events)
        {
            if (stat is PurchaseEventStat)
            {
                LogEvent(stat, FirebaseAnalytics.EventEcommercePurchase);
            }
            else
            {
                LogEvent(stat);
            }
        }

        // LogEvent catches its own exceptions, so every queued stat is attempted before the queue
        // is cleared.
        events.Clear();
    }

    /// <summary>
    /// Serializes the stat to JSON and maps each field to a parameter. A passed eventType overrides
    /// the "_t" field; otherwise "_t" becomes the event name. In both cases "_t" is never sent as a
    /// parameter.
    /// </summary>
    private void LogEvent(GameStat stat, string eventType = null)
    {
        try
        {
            var json = stat.SerializeJson();
            var keys = json.GetKeys();
            List<Parameter> paramsList = new List<Parameter>();
            foreach (string key in keys)
            {
                Parameter param = null;
                if (key.Equals("_t"))
                {
                    if (eventType == null)
                    {
                        eventType = json.GetValue(key).Str;
                    }
                    continue; //skip event type param - only use in firebase
                }
                else
                {
                    // The purchase price fields are renamed to Firebase's standard currency and
                    // value parameters, and all other keys keep their JSON name.
                    if (key.Equals("isoCurrencySymbol"))
                    {
                        param = getParam(json.GetValue(key), FirebaseAnalytics.ParameterCurrency);
                    }
                    else if (key.Equals("priceInLocalCurrency"))
                    {
                        param = getParam(json.GetValue(key), FirebaseAnalytics.ParameterValue);
                    }
                    else
                    {
                        param = getParam(json.GetValue(key), key);
                    }
                }

                // Fields whose JSON type has no parameter equivalent are left out.
                if (param != null)
                {
                    paramsList.Add(param);
                }
            }

            FirebaseAnalytics.LogEvent(eventType, paramsList.ToArray());
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Booleans become the strings True or False, numbers become double parameters, and long and
    /// unsigned long become long parameters. Any other JSON type returns null.
    /// </summary>
    private Parameter getParam(JSONValue paramValue, string paramName)
    {
        switch (paramValue.Type)
        {
            case JSONValueType.Boolean:
                return new Parameter(paramName, paramValue.Boolean.ToString());
            case JSONValueType.String:
                return new Parameter(paramName, paramValue.Str ?? string.Empty);
            case JSONValueType.Number:
                return new Parameter(paramName, paramValue.Number);
            case JSONValueType.Long:
            case JSONValueType.Ulong:
                return new Parameter(paramName, paramValue.Long);
            default:
                return null;
        }
    }
}
