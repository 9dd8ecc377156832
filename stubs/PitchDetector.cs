// Stand-in for the pitch detector library (namespace PitchDetector: RAPTPitchDetector only); the game
// only makes one, so it holds nothing.
namespace PitchDetector
{
    public class RAPTPitchDetector
    {
        public RAPTPitchDetector() { }
    }
}
