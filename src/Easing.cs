/// <summary>
/// Easing curves for Extrusion's interpolations: each maps a progress t in 0..1 to an eased 0..1.
/// </summary>
public static class Easing
{
    public static float Linear(float t)
    {
        return t;
    }

    public static class Cubic
    {
        /// <summary>
        /// Starts fast and slows down into the end.
        /// </summary>
        public static float Out(float t)
        {
            float inv = 1f - t;
            return 1f - inv * inv * inv;
        }
    }
}
