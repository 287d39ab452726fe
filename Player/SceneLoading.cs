using UnityEngine;

namespace BouncePlayer
{
    public static partial class Scenes
    {
        /// <summary>Scene `Loading`: a camera and the LoadingScene script, which moves on to `main`.</summary>
        public static void BuildLoading()
        {
            Build.Camera(new Vector3(0, 0, -10));
            Build.Add<LoadingScene>(Build.Obj("Loading"));
        }
    }
}
