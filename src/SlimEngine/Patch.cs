namespace SlimEngine
{
    /// <summary>
    /// Simple little structure that gives quick access a specific part of the terrain,
    /// roughly bounded by the four corner points.
    /// </summary>
    public class Patch<T> where T : struct
    {
        public T leftUpper;
        public T rightUpper;
        public T leftLower;
        public T rightLower;

        /// <summary>
        /// Arguments come lower-left, lower-right, upper-left, upper-right, which is not the field
        /// order.
        /// </summary>
        public Patch(T llo, T rlo, T lup, T rup)
        {
            this.leftUpper = lup;
            this.rightUpper = rup;
            this.leftLower = llo;
            this.rightLower = rlo;
        }
    }
}
