// Stand-in for the Discord Game SDK (Discord): keeps the activity; UpdateActivity's callback runs (with Result.Ok)
// on the next RunCallbacks. Nothing is sent anywhere.
using System;
using System.Collections.Generic;

namespace Discord
{
    public enum Result { Ok }
    public enum CreateFlags { Default = 0 }

    public struct ActivityAssets { public string LargeImage; }
    public struct Activity { public string State, Details; public ActivityAssets Assets; }

    public class Discord
    {
        internal readonly Queue<Action> callbacks = new Queue<Action>();
        readonly ActivityManager activities;
        /// <summary>
        /// Both arguments are ignored and creation never fails, whereas the SDK throws a
        /// ResultException when creation fails.
        /// </summary>
        public Discord(long clientId, UInt64 flags) { activities = new ActivityManager(this); }
        public ActivityManager GetActivityManager() => activities;
        public void RunCallbacks() { for (int n = callbacks.Count; n > 0; n--) callbacks.Dequeue()(); }
    }

    public class ActivityManager
    {
        public delegate void UpdateActivityHandler(Result result);
        readonly Discord owner;
        internal ActivityManager(Discord d) { owner = d; }
        public Activity Activity { get; private set; }
        public void UpdateActivity(Activity activity, UpdateActivityHandler callback)
        {
            Activity = activity;
            owner.callbacks.Enqueue(() => callback(Result.Ok));
        }
    }
}
