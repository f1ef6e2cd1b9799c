namespace Dorletra
{
    /// <summary>
    /// The game's maths. It sits in namespace Dorletra so that it is found before System.Math.
    /// </summary>
    public static class Math
    {
        public static System.Random random = new System.Random();

        /// <summary>
        /// An int from min up to, but not including, max.
        /// </summary>
        public static int Random(int min, int max)
        {
            return random.Next(min, max);
        }

        public static float Random(double min, double max)
        {
            return (float)(min + random.NextDouble() * (max - min));
        }

        /// <summary>
        /// True with the given chance in percent.
        /// </summary>
        public static bool Probably(double percent)
        {
            return random.NextDouble() * 100.0 < percent;
        }

        /// <summary>
        /// t is clamped to 0..1.
        /// </summary>
        public static double Lerp(double from, double to, double t)
        {
            return from + (to - from) * System.Math.Clamp(t, 0.0, 1.0);
        }

        public static double Rad2Deg(double radians)
        {
            return radians * 180.0 / System.Math.PI;
        }

        public static float Abs(float value)
        {
            return System.Math.Abs(value);
        }

        public static int Max(int a, int b)
        {
            return System.Math.Max(a, b);
        }

        public static float Max(float a, float b)
        {
            return System.Math.Max(a, b);
        }

        public static double Max(double a, double b)
        {
            return System.Math.Max(a, b);
        }

        public static double Cos(double value)
        {
            return System.Math.Cos(value);
        }

        public static double Sin(double value)
        {
            return System.Math.Sin(value);
        }

        public static double Atan2(double y, double x)
        {
            return System.Math.Atan2(y, x);
        }

        public static double Pow(double value, double power)
        {
            return System.Math.Pow(value, power);
        }
    }
}
