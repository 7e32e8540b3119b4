// Stand-in for the Unity engine (UnityEngine, UnityEngine.SocialPlatforms(.GameCenter)): the Social API.
// The local user is never signed in. Not the engine's code; written from what the game calls.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static readonly LocalUser user = new LocalUser();

        public static ILocalUser localUser { get { return user; } }

        public static void ShowAchievementsUI() { }

        private sealed class LocalUser : ILocalUser
        {
            public string id { get { return string.Empty; } }
            public string userName { get { return string.Empty; } }
            public bool authenticated { get { return false; } }

            /// <summary>Answers false on the next frame.</summary>
            public void Authenticate(Action<bool> callback)
            {
                if (callback != null) Engine.NextFrame(() => callback(false));
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public static class GameCenterPlatform
    {
        public static void ShowDefaultAchievementCompletionBanner(bool value) { }
    }
}
