// Stand-in for the SimplexNoise library that the map generator calls: two-dimensional simplex noise,
// written here from what the caller needs. The same input gives the same value, smooth, in [-1, 1].
using System;

namespace SimplexNoise
{
    public static class Noise
    {
        static readonly float Skew = (float)((Math.Sqrt(3) - 1) / 2);
        static readonly float Unskew = (float)((3 - Math.Sqrt(3)) / 6);

        public static float Generate(float x, float y)
        {
            // The simplex cell (a triangle) that holds the point, and the point's place from its three corners.
            float s = (x + y) * Skew;
            int i = (int)Math.Floor(x + s);
            int j = (int)Math.Floor(y + s);
            float t = (i + j) * Unskew;
            float x0 = x - (i - t);
            float y0 = y - (j - t);
            int i1 = x0 > y0 ? 1 : 0;
            int j1 = 1 - i1;
            float sum = Corner(i, j, x0, y0)
                + Corner(i + i1, j + j1, x0 - i1 + Unskew, y0 - j1 + Unskew)
                + Corner(i + 1, j + 1, x0 - 1 + 2 * Unskew, y0 - 1 + 2 * Unskew);
            return Math.Clamp(70 * sum, -1f, 1f);
        }

        // A corner's share: its gradient's slope at the point, fading out with distance.
        static float Corner(int i, int j, float x, float y)
        {
            float falloff = 0.5f - x * x - y * y;
            if (falloff <= 0) return 0;
            falloff *= falloff;
            float gradient = (Hash(i, j) & 7) switch { 0 => x + y, 1 => y - x, 2 => x - y, 3 => -x - y, 4 => x, 5 => -x, 6 => y, _ => -y };
            return falloff * falloff * gradient;
        }

        static int Hash(int i, int j)
        {
            unchecked
            {
                int h = i * 374761393 + j * 668265263;
                h = (h ^ (h >> 13)) * 1274126177;
                return h ^ (h >> 16);
            }
        }
    }
}
