// Stand-in for the Google Play Games plug-in for Unity: Activate does nothing (no platform replaces
// Social, so Social.localUser stays not signed in). Not the plug-in's code; written from what the
// game calls.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static readonly PlayGamesPlatform s_instance = new PlayGamesPlatform();

        private PlayGamesPlatform()
        {
        }

        public static PlayGamesPlatform Activate()
        {
            return s_instance;
        }
    }
}
