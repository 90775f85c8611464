// Stand-in for the SDK's social sign-in (the social network is not here): nobody is signed in.
using System.Collections.Generic;

namespace Mimenia.SDK.SocialPlatforms
{
    public static class SocialManager
    {
        /// <summary>The signed-in user's id: null, nobody is signed in.</summary>
        public static string id => null;

        /// <summary>The user's friends: always an empty list.</summary>
        public static List<object> friends => new List<object>();
    }
}
