// The scenes and prefabs the game loads, as the Unity project's scene and prefab files would hold
// them: one builder per scene index, one entry per prefab name.
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The scene the player opens first.</summary>
        public const string First = "MainMenu";

        public static void Register()
        {
            Player.RegisterScene(0, First, BuildMenu);
        }

        static void BuildMenu()
        {
            Blank.Object("Canvas", null, typeof(Canvas));
        }
    }
}
