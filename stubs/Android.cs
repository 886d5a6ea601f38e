// Stand-in for the Android activity that hosts the game and for the GameAnalytics SDK (not their
// code). The activity prints and records each call; its messages back to the game come from the
// example's send command. The ad networks are not rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>Each call the activity got, as "Method args…".</summary>
        public static readonly List<string> Calls = new List<string>();

        public void Call(string methodName, params object[] args)
        {
            string call = string.Join(" ", new[] { methodName }.Concat(args.Select(a => a.ToString())));
            Console.WriteLine("activity: " + call);
            Calls.Add(call);
        }

        /// <summary>Answers the type's default: the activity stand-in holds no settings.</summary>
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private static readonly AndroidJavaObject s_currentActivity = new AndroidJavaObject();

        public AndroidJavaClass(string className)
        {
        }

        /// <summary>The player class's one static field here, currentActivity, is the activity stand-in.</summary>
        public FieldType GetStatic<FieldType>(string fieldName) => (FieldType)(object)s_currentActivity;
    }
}

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static bool Initialized;

        public static void Initialize()
        {
            Initialized = true;
            Console.WriteLine("GameAnalytics: initialized");
        }
    }
}
