// Stand-in for the Facebook SDK: Init only, which nothing in the game can see.
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static void Init()
        {
            Debug.Log("FB.Init");
        }
    }
}
