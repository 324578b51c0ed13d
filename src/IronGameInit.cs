using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;

using AsmodeeNet.Analytics;
using AsmodeeNet.Foundation;
using AsmodeeNet.Foundation.Preferences;
using AsmodeeNet.Network;
using AsmodeeNet.UserInterface;
using AsmodeeNet.Utils;

using Canis;
using Canis.attributes;
using Galaxy.Api;
using IronCanis.data.attributes;
using solnerex.core;
using solnerex.core.data;
using solnerex.core.social;
using solnerex.core.client;
using solnerex.core.commands;
using solnerex.core.account;

using Logging;
using iron.account;
using iron.asmodee;
using iron.asmodee.analytics;
using iron.achievements;
using iron.iap;
using iron.input;
using iron.localization;
using iron.logging;
using iron.prefs;
using iron.scenes;
using iron.social;
using iron.util;

using System.Linq;

using localization;
using log4net;

using Mono.Options;

using UnityEngine;
using UnityEngine.SceneManagement;

using sound;
using Sound.core;
using Sound.impl;

using Firebase;
using Firebase.Analytics;
using log4net.Appender;


namespace iron
{
    public class IronGameInit : MonoBehaviour
    {
        public static string amplitudeAPIKey = "YOUR_AMPLITUDE_API_KEY";
        
        public struct LogTuple
        {
            public string logString;
            public string stackTrace;
            public LogType type;
        }
    
        public static ConcurrentQueue<LogTuple> logQueue = new System.Collections.Concurrent.ConcurrentQueue<LogTuple>();
        public static bool firebaseInitialized = false;

        public class IronGoGAuthListener : IAuthListener
        {
            IronGameInit gameInit;
            
            public IronGoGAuthListener(IronGameInit init)
            {
                gameInit = init;
            }

            public override void OnAuthSuccess()
            {
                UnityEngine.Debug.Log("[IronGoGAuthListener] Got OnAuthSuccess");
                gameInit.waitingForAuth = false;
            }

            public override void OnAuthFailure(FailureReason failureReason)
            {
                UnityEngine.Debug.Log("[IronGoGAuthListener] Got OnAuthFailure(" + failureReason + ")");
                gameInit.waitingForAuth = false;
            }

            public override void OnAuthLost()
            {
                UnityEngine.Debug.Log("[IronGoGAuthListener] Got OnAuthLost()");
                gameInit.waitingForAuth = false;
            }
        }

        public bool waitingForAuth = false;

        bool isBatchMode
        {
            get
            {
                bool batchMode = false;

                OptionSet p = new OptionSet ();
                
                p.Add ("batchmode", "Batch mode (headless) mode for Steam uninstall", v => batchMode = v != null);
                
                try
                {
                    p.Parse (Environment.GetCommandLineArgs());
                }
                catch
                {
                }

                return batchMode;
            }
            
        }
        
        private IEnumerator Start()
        {
            if(isBatchMode)
            {
                yield return new CleanupInstall();
                yield break;
            }
            Logging.Debug.InitializeLoggerWithOverride(new OverrideLogger());
            Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.None);
            var initCommand = initUnitySettings()
                .Then(initCoreSystems())
                    .Then(initAsmodeeSDK())
                    .Then(initPlatformScenes())
                    .Then(initFacebookSDK())
                    .Then(initFirebaseAnalyticsSDK())
                .Then(initGame()).AsCommand();

            
            while (!initCommand.Completed)
            {
                bool moveNext = false;
                try
                {
                    moveNext = initCommand.MoveNext();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                    if (!(e is SOLNEREXException solnerexException) || solnerexException.ErrorCode != 400)
                    {
                        UnityEngine.Application.Quit(1);
                    }

                    break;
                }
                if (moveNext)
                {
                    yield return initCommand.Current;
                }
            }

            waitingForAuth = true;
            Galaxy.Api.GalaxyInstance.User().SignInGalaxy(false, new IronGoGAuthListener(this));
            while(waitingForAuth)
            {
                yield return null;
            }

            UnityEngine.Debug.Log("[GoGGalaxy] OverlayState: " + Galaxy.Api.GalaxyInstance.Utils().GetOverlayState() + " SignedIn: " + Galaxy.Api.GalaxyInstance.User().SignedIn() + " LoggedOn: " + Galaxy.Api.GalaxyInstance.User().IsLoggedOn());
        }
        
        void Update()
        {
            LogTuple tuple;
            if(logQueue.TryDequeue(out tuple))
            {
                AnalyticsManager amgr = CoreApplication.Instance.AnalyticsManager;
                if(amgr.HasContext<ApplicationAnalyticsContext>())
                {
                    amgr.LogEvent("DEBUG", new Dictionary<string, object>()
                    {
                        {"is_visible", false},
                        {"message_type", tuple.type.ToString()},
                        {"error_code", 0},
                        {"message_content", tuple.logString},
                        {"stack_trace", tuple.stackTrace},
                        {"screen_current", SceneManager.GetActiveScene().name}
                    });
                }
            }
        }

        static bool fbInitialized = false;

        private static IEnumerator initUnitySettings()
        {
            if (Application.isMobilePlatform)
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }

            yield break;
        }
        

        private static IEnumerator initFirebaseAnalyticsSDK()
        {
#if !UNITY_IOS && !DedAxe_Steam
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                DependencyStatus dependencyStatus = task.Result;
                if (dependencyStatus == Firebase.DependencyStatus.Available)
                {
                    UnityEngine.Debug.Log("Enabling data collection.");
                    FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);

                    UnityEngine.Debug.Log("Set user properties.");

                    UnitySocialProvider social;
                    Finder.TryFind<UnitySocialProvider>(out social);

                    iron.IronGameInit.firebaseInitialized = true;
                }
                else
                {
                    UnityEngine.Debug.LogError(System.String.Format(
                    "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                    iron.IronGameInit.firebaseInitialized = true;
                }
            });
#endif
            yield break;
        }
        
        private static IEnumerator initFacebookSDK()
        {
            yield break;
        }

        private static void OnFBInitComplete()
        {
            fbInitialized = true;
        }

        private static IEnumerator initPlatformSocial()
        {
            UnitySocialProvider social;
            if(Finder.TryFind<UnitySocialProvider>(out social))
            {
                yield return social.Initialize();
            }
        }

        private static IEnumerator initCoreSystems()
        {
            ClientVersion.Client = "iron";

            Application.logMessageReceivedThreaded += HandleThreadedLog;

            // Initialize reflection system type mapping
            ReflectionTypeInitializer.Initialize();

            // Initialize attributes
            AttributeDefinitions.Initialize(IronAttributes.Definitions);

            if (Prefs.UseDeviceLocale.Get())
            {
                Prefs.SavedLocale.Set(getLocaleForSystemLanguage());
                Prefs.UseDeviceLocale.Set(false);
            }

            InitLocalization initLoc = new InitLocalization(Prefs.SavedLocale.Get(), false);
            while(initLoc.MoveNext())
            {
                yield return null;
            }

            AccountProvider accountProvider;
            if(Finder.TryFind<AccountProvider>(out accountProvider))
            {
                accountProvider.SetSource(new AsmodeeAccountSource());
                accountProvider.SetFactory(new AsmodeeAccountFactory());
            }
        }

        static void HandleThreadedLog(string logString, string stackTrace, LogType type) 
        {
            if(type == LogType.Error || type == LogType.Exception)
            {
                if(!logString.Contains("LogEvent Error"))
                {
                    logQueue.Enqueue(new LogTuple {logString = logString, stackTrace = stackTrace, type = type});
                }
            }
        }        
        
        private static IEnumerator initAsmodeeSDK()
        {
            while (!CoreApplication.HasInstance)
            {
                yield return null;
            }

            AsmoLogger.GlobalLogLevel = AsmoLogger.Severity.Error;

            AnalyticsManager analyticsManager = CoreApplication.Instance.AnalyticsManager;
            analyticsManager.SetPushPlatform("Firebase");

            string buildVersion = "1.0.0.1290";
            analyticsManager.SetVersionBuildNumber(buildVersion.Substring(buildVersion.LastIndexOf(".") + 1));

            var player = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;
            if (player != null)
            {
                analyticsManager.SetKarma(player.Karma);
                analyticsManager.SetEloRating((int)player.RankScore);
                analyticsManager.SetUserProperties(IronProducts.GetAnalyticsDlcOwned());
            }

            UnityEngine.Debug.Log("Logging boot event. " + CoreApplication.HasInstance);
            yield return null;

            try
            {
                AnalyticsEvents.LogAppBootEvent("boot", null);
                UnityEngine.Debug.Log("Done sending App boot event");
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
        
        private static IEnumerator initPlatformScenes()
        {
            if (CoreApplication.Instance.Preferences.InterfaceDisplayMode == DisplayMode.Tablet)
            {
                SceneNames.Landing = SceneNames.WithPhoneExtension(SceneNames.Landing);
                SceneNames.Playmat = SceneNames.WithPhoneExtension(SceneNames.Playmat);
            }
            yield break;
        }

        private static IEnumerator initGame()
        {
            Prefs.LastMenuAnimatorState.Set(string.Empty);
         
            SceneTransitionManager sceneManager = CoreApplication.Instance.SceneTransitionManager;
            sceneManager.SceneDidLoad += onLandingSceneLoaded;
            sceneManager.DisplayScene(SceneNames.Landing, AsmodeeNet.Foundation.SceneTransitionManager.TransitionType.Fading, 1);
           
			//Analytics
			Finder.FindOrThrow<ScreenDisplayAnalyticsManager>().ChangeScene(SceneNames.Landing);

			// Loading screen
			yield return null;
            if(CoreApplication.Instance != null && CoreApplication.Instance.CommunityHub != null)
            {
                CoreApplication.Instance.CommunityHub.RequireOnlineStatus(typeof(InternetConnectionWithScalableServerConnectionOptionalStatus));
            }
        }

        private static void onLandingSceneLoaded(Scene scene)
        {
            if (!Equals(scene.name, SceneNames.Landing)) 
                return;
            
            CoreApplication.Instance.SceneTransitionManager.SceneDidLoad -= onLandingSceneLoaded;
            
            CommandUtil.Execute(initPlatformSocial());
        }

        private static TextLocalization.Locale getLocaleForSystemLanguage()
        {
            switch (Application.systemLanguage)
            {
                case SystemLanguage.French:
                    return TextLocalization.Locale.fr_FR;

                case SystemLanguage.German:
                    return TextLocalization.Locale.de_DE;

                case SystemLanguage.Spanish:
                    return TextLocalization.Locale.es_419;

                case SystemLanguage.Italian:
                    return TextLocalization.Locale.it_IT;

                default:
                    return TextLocalization.Locale.en_US;
            }
        }
    }
}
