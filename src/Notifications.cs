using System;
using UnityEngine;

public static class Notifications
{
    public static void Initialize() {
        try {
            #if UNITY_ANDROID
                Debug.Log("Init notifications");
                AndroidJNIHelper.debug = true;
                using (var noti = new AndroidJavaClass("com.dalderio.steamdefense.AndroidNotifications.Notifications")) {
                    noti.CallStatic("initialize");
                }
            #endif

        } catch (Exception ex) {
            Debug.LogError("Exception: " + ex);
        }
    }

    public static void ScheduleLocalNotification(DateTime when, string body, string title) {
        if (!GlobalLogic.NotificationsEnabled()) {
            return;
        }
        SendNotification(TimeMillis(when), title, body);
    }	

    public static long TimeMillis(DateTime d) {
        return (long)(d - Utils.UnixStartTime).TotalMilliseconds;
    }

    public static void SendNotification(long when, string subject, string message) {
        if (!GlobalLogic.NotificationsEnabled()) {
            return;
        }

        try {
            #if UNITY_ANDROID
                AndroidJNIHelper.debug = true;
                Debug.Log("Scheduling notification on: " + when + ", subject: " + subject + ", message: " + message);
                using (var noti = new AndroidJavaClass("com.dalderio.steamdefense.AndroidNotifications.Notifications")) {
                    noti.CallStatic("sendNotification", when, subject, message);
                }
            #endif            
        } catch (Exception ex) {
            Debug.LogError("Exception: " + ex);
        }
    }

    public static void RemoveAllLocalNotifications() {
    }
}
