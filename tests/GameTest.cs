using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts the game afresh, as the example does, and drives it with its commands.</summary>
    public abstract class GameTest
    {
        protected GameTest()
        {
            Engine.Reset();
            Scenes.Register();
            Engine.Start();
        }

        protected static void Run(params string[] commands) => Array.ForEach(commands, Commands.Run);

        /// <summary>How often the activity got exactly this call.</summary>
        protected static int Calls(string call) => AndroidJavaObject.Calls.Count(c => c == call);

        protected static T Field<T>(object target, string name) =>
            (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .GetValue(target);
    }
}
