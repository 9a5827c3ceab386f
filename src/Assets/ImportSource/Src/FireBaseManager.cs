/*
 * Hooks the game into Firebase Cloud Messaging and keeps the push topic in step with the game's
 * language option. OnInit first stores the GameOptionManager, then picks the topic from its
 * language, then checks Firebase dependencies and registers the message and token handlers once
 * they are available. The topic field is the shared state: PushMessageSubscribe and
 * PushMessageUnsubscribe act on whatever it holds at that moment, and ChangeTopic moves the
 * subscription from the old topic to the new one. OnInit must run before ChangeTopic, which needs
 * the stored GameOptionManager.
 */
using UnityEngine;
using Firebase.Messaging;
using Firebase;

public class FireBaseManager : MonoSingleton<FireBaseManager>
{
    private GameOptionManager gameOptionManager = null;
    /// <summary>
    /// Starts as not available, so Firebase counts as ready only after CheckDependencies reports
    /// Available.
    /// </summary>
    Firebase.DependencyStatus dependencyStatus = Firebase.DependencyStatus.UnavailableOther;
    /// <summary>
    /// Default topic; it is kept for any language other than Korean or English, because SetTopic
    /// only overwrites it for those two.
    /// </summary>
    string topic = "Korean";

    public void OnInit()
    {
        gameOptionManager = UtilManager.Instance.FindComponent<GameOptionManager>("GameOptionManager");

        if (gameOptionManager == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // SetTopic reads gameOptionManager, so it has to run after the lookup above has succeeded.
        SetTopic();

        CheckFireBaseDependecies();
    }

    void SetTopic()
    {
        if (gameOptionManager == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // Any other language leaves topic unchanged, so it keeps the default or the previous
        // language's topic.
        if (gameOptionManager.Language == TextManager.LanguageType.Korean)
        {
            topic = "Korean";
        }
        else if (gameOptionManager.Language == TextManager.LanguageType.English)
        {
            topic = "English";
        }
    }


    void CheckFireBaseDependecies()// android
    {
        dependencyStatus = FirebaseApp.CheckDependencies();
        // If dependencies are missing, FixDependenciesAsync is asked to resolve them, and the
        // status is checked again in its continuation; the handlers are registered only when that
        // second check reports Available.
        if (dependencyStatus != Firebase.DependencyStatus.Available)
        {
            FirebaseApp.FixDependenciesAsync().ContinueWith(task =>
            {
                // Another app might be using Firebase and in the process of upgrading the Google Play
                // services APK right now. When that upgrade is complete, modules will start becoming
                // available.
                dependencyStatus = FirebaseApp.CheckDependencies();
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    InitializeFirebase();
                }
                else
                {
                    CLog.Instance.ErrorLog("Could not resolve all Firebase dependencies: " + dependencyStatus);
                    return;
                }
            });
        }
        else
        {
            InitializeFirebase();
        }
    }

    void InitializeFirebase()
    {
        FirebaseMessaging.MessageReceived += OnMessageReceived;
        FirebaseMessaging.TokenReceived += OnTokenReceived;
    }

    /// <summary>
    /// Logs the notification title and body when a notification is attached, the sender when From
    /// is non-empty, and then each data pair on its own indented line.
    /// </summary>
    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        FirebaseNotification notification = e.Message.Notification;
        if (notification != null)
        {
            MonoSingleton<CLog>.Instance.Log("title: " + notification.Title);
            MonoSingleton<CLog>.Instance.Log("body: " + notification.Body);
        }
        if (e.Message.From.Length > 0)
            MonoSingleton<CLog>.Instance.Log("from: " + e.Message.From);
        if (e.Message.Data.Count > 0)
        {
            MonoSingleton<CLog>.Instance.Log("data:");
            foreach (System.Collections.Generic.KeyValuePair<string, string> iter in e.Message.Data)
            {
                MonoSingleton<CLog>.Instance.Log("  " + iter.Key + ": " + iter.Value);
            }
        }
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
    }

    public void PushMessageSubscribe()
    {
		FirebaseMessaging.Subscribe (topic);
    }

    public void PushMessageUnsubscribe()
    {
        FirebaseMessaging.Unsubscribe(topic);
    }

    /// <summary>
    /// Unsubscribing has to happen before SetTopic replaces the topic, because the old topic's name
    /// is lost after that.
    /// </summary>
    public void ChangeTopic()
    {
        if (gameOptionManager == null)
        {
            CLog.Instance.ErrorLog();
            return;
        }

        // Language Off
        FirebaseMessaging.Unsubscribe(topic);

        SetTopic();

        // Language On
        if (gameOptionManager.PushNoticeValue == true)
        {
            FirebaseMessaging.Subscribe(topic);
        }
    }
}
