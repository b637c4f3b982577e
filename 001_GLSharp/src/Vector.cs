/*
 * Small helpers on 3-component arrays. Each Get method returns a new array and leaves its inputs
 * unchanged, while Scale changes its argument in place. Only the first three entries are read, so
 * longer arrays are accepted and shorter ones throw.
 */
namespace GLSharp
{
	/// <summary>
	/// Operations on 3-component vectors held in arrays.
	/// </summary>
	public static class Vector
	{
		public static float[] GetScaled(float[] v, float scale)
		{
			return new float[] { v[0] * scale, v[1] * scale, v[2] * scale };
		}

		//成分ごとのスケーリング
		public static float[] GetScaled(float[] v, float[] scale)
		{
			return new float[] { v[0] * scale[0], v[1] * scale[1], v[2] * scale[2] };
		}

		public static float[] GetSubed(float[] a, float[] b)
		{
			return new float[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] };
		}

		public static double[] GetSubed(double[] a, double[] b)
		{
			return new double[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] };
		}

		public static float[] GetAdded(float[] a, float[] b)
		{
			return new float[] { a[0] + b[0], a[1] + b[1], a[2] + b[2] };
		}

		//指定したベクトルをその場でスケーリングします。
		public static void Scale(float[] v, float x, float y, float z)
		{
			v[0] *= x;
			v[1] *= y;
			v[2] *= z;
		}

		internal static float[] Cross(float[] a, float[] b)
		{
			return new float[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
		}

		internal static float Dot(float[] a, float[] b)
		{
			return a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
		}

		internal static float[] GetNormalized(float[] v)
		{
			float length = (float)System.Math.Sqrt(Dot(v, v));
			// A zero vector normalizes to (0,0,0) instead of dividing by zero. For example,
			// (3,0,4) has length 5 and gives (0.6,0,0.8).
			return length == 0 ? new float[3] : GetScaled(v, 1 / length);
		}
	}
}
