// Stand-in for the game engine's UI and social platform types, not the engine: only what the game's scripts call.
namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }

    public class ScrollRect : Component { }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IScore
    {
        string userID { get; }
        long value { get; }
    }

    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile { }
}
