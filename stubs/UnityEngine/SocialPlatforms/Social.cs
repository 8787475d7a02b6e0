// Plain stand-in for the Unity engine's social platform (sign-in, achievements, leaderboards), written
// for this project from the scripts' calls; not the service. Signed out unless a test's own call signs in;
// it records the progress and scores reported.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile { }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            internal bool signedIn;
            public bool authenticated { get { return signedIn; } }
            public void Authenticate(Action<bool> callback) { callback?.Invoke(signedIn); }
        }

        static readonly LocalUser user = new LocalUser();

        /// <summary>Progress reported per achievement id, and scores reported per leaderboard id.</summary>
        public static readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        public static readonly List<(string board, long score)> scores = new List<(string, long)>();

        public static ILocalUser localUser { get { return user; } }

        /// <summary>Test side only: signs the player in (true) or out.</summary>
        public static void SetSignedIn(bool signedIn) { user.signedIn = signedIn; }

        public static void ReportProgress(string achievementID, double value, Action<bool> callback)
        {
            if (user.signedIn) progress[achievementID] = value;
            callback?.Invoke(user.signedIn);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.signedIn) scores.Add((board, score));
            callback?.Invoke(user.signedIn);
        }

        internal static void Reset() { user.signedIn = false; progress.Clear(); scores.Clear(); }
    }

    public struct WebCamDevice
    {
        /// <summary>Host side: a device with this name.</summary>
        public WebCamDevice(string name) { this.name = name; }
        public string name { get; }
    }

    /// <summary>The device list is set by the host (empty by default); Play and Stop keep isPlaying.</summary>
    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices { get; set; } = new WebCamDevice[0];
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = deviceName;
        }
        public string deviceName { get; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
