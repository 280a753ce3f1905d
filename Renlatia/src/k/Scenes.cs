/*
 * Holds scene constants and computes the next build index, wrapping back to 0 past TOTAL_SCENES.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace k
{
    public static class Scenes
    {
        public const string SANDBOX = "Sandbox";

        public const int TOTAL_SCENES = 1;

        public static int nextSceneIndex()
        {
            int activeIndex = SceneManager.GetActiveScene().buildIndex;

            // With TOTAL_SCENES at 1, active index 0 gives 1, which equals the total and wraps to
            // 0.
            if (activeIndex + 1 == TOTAL_SCENES   )
                return 0;

            return activeIndex + 1;
        }
    }
}
