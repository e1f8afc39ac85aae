namespace JalneRen
{
    /// <summary>
    /// Coefficients of one spline segment: value(u) = a + b*u + c*u^2 + d*u^3.
    /// </summary>
    public struct Cubics
    {
        public float a;
        public float b;
        public float c;
        public float d;
    }
}
