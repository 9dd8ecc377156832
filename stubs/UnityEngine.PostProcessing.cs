// Stand-in for the post-processing library's helpers (namespace UnityEngine.PostProcessing:
// GraphicsUtils) used by the library's MaterialFactory kept in src/.
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        /// <summary>Destroys an object made at run time (at the end of the frame, as in play mode).</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.Destroy(obj);
        }
    }
}
