// Stand-in for the WinFormAnimation package: the Linear animation function that the database check-up's
// designer gives its circular progress bars (CircularProgressBar.AnimationFunction).
namespace WinFormAnimation
{
    /// <summary>the value at <paramref name="time"/> of a change from <paramref name="begin"/> by <paramref name="change"/> over <paramref name="duration"/></summary>
    public delegate float AnimationFunction(float time, float begin, float change, float duration);

    public static class KnownAnimationFunctions
    {
        /// <summary>an even change over the duration</summary>
        public static float Linear(float time, float begin, float change, float duration)
        {
            return duration <= 0 ? begin + change : begin + change * time / duration;
        }
    }
}
