using System;

namespace GLSharp
{
	/// <summary>
	/// 4x4 matrices as OpenGL keeps them: column-major float[16], applied to column vectors.
	/// The in-place operations multiply from the right, as glTranslate, glRotate and glMultMatrix do.
	/// </summary>
	public static class Matrix
	{
		//単位行列を新しく作成して返します。
		public static float[] IdentityF
		{
			get { return new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }; }
		}

		//a × b を返します。
		public static float[] GetMultiplied(float[] a, float[] b)
		{
			float[] r = new float[16];
			for (int c = 0; c < 4; c++)
				for (int row = 0; row < 4; row++)
					for (int k = 0; k < 4; k++)
						r[c * 4 + row] += a[k * 4 + row] * b[c * 4 + k];
			return r;
		}

		//m = m × b
		public static void Multiply(float[] m, float[] b)
		{
			GetMultiplied(m, b).CopyTo(m, 0);
		}

		//m = m × T(v)
		public static void Translate(float[] m, float[] v)
		{
			float[] t = IdentityF;
			t[12] = v[0];
			t[13] = v[1];
			t[14] = v[2];
			Multiply(m, t);
		}

		//m = m × S(s)
		public static void Scale(float[] m, float[] s)
		{
			float[] t = IdentityF;
			t[0] = s[0];
			t[5] = s[1];
			t[10] = s[2];
			Multiply(m, t);
		}

		/// <summary>
		/// The rotation by angle degrees about the axis (x, y, z), as glRotate makes it.
		/// </summary>
		public static float[] GetRotation(float angle, float x, float y, float z)
		{
			float[] a = Vector.GetNormalized(new float[] { x, y, z });
			double rad = angle * Math.PI / 180.0;
			float c = (float)Math.Cos(rad), s = (float)Math.Sin(rad), t = 1 - c;
			x = a[0]; y = a[1]; z = a[2];
			return new float[] {
				t * x * x + c, t * x * y + s * z, t * x * z - s * y, 0,
				t * x * y - s * z, t * y * y + c, t * y * z + s * x, 0,
				t * x * z + s * y, t * y * z - s * x, t * z * z + c, 0,
				0, 0, 0, 1 };
		}

		/// <summary>
		/// Metasequoia's heading, pitch and bank in degrees: Ry(heading) × Rx(pitch) × Rz(bank).
		/// </summary>
		public static float[] GetRotationHPB(float heading, float pitch, float bank)
		{
			float[] m = GetRotation(heading, 0, 1, 0);
			Multiply(m, GetRotation(pitch, 1, 0, 0));
			Multiply(m, GetRotation(bank, 0, 0, 1));
			return m;
		}

		/// <summary>
		/// The heading, pitch and bank in degrees of a rotation matrix; the inverse of
		/// GetRotationHPB.
		/// </summary>
		public static float[] HPBAngleOfRotation(float[] m)
		{
			double pitch = Math.Asin(Math.Max(-1.0, Math.Min(1.0, -m[9])));
			double heading, bank;
			if (Math.Abs(Math.Cos(pitch)) > 1e-6)
			{
				heading = Math.Atan2(m[8], m[10]);
				bank = Math.Atan2(m[1], m[5]);
			}
			else
			{
				// Pitch ±90°: only heading - bank is defined, bank is taken as 0.
				heading = Math.Atan2(-m[2], m[0]);
				bank = 0;
			}
			const double deg = 180.0 / Math.PI;
			return new float[] { (float)(heading * deg), (float)(pitch * deg), (float)(bank * deg) };
		}

		//座標 v (x, y, z, 1) を m で変換した座標を返します。
		public static float[] GetTransformedCoord(float[] v, float[] m)
		{
			return new float[] {
				m[0] * v[0] + m[4] * v[1] + m[8] * v[2] + m[12],
				m[1] * v[0] + m[5] * v[1] + m[9] * v[2] + m[13],
				m[2] * v[0] + m[6] * v[1] + m[10] * v[2] + m[14] };
		}

		//座標 v をその場で変換します。
		public static void TransformCoord(float[] v, float[] m)
		{
			GetTransformedCoord(v, m).CopyTo(v, 0);
		}

		//逆行列を返します。
		public static float[] GetInverse(float[] m)
		{
			var matrix = new OpenTK.Matrix4(m[0], m[1], m[2], m[3], m[4], m[5], m[6], m[7], m[8], m[9], m[10], m[11], m[12], m[13], m[14], m[15]);
			matrix.Invert();
			return new float[] {
				matrix.M11, matrix.M12, matrix.M13, matrix.M14, matrix.M21, matrix.M22, matrix.M23, matrix.M24,
				matrix.M31, matrix.M32, matrix.M33, matrix.M34, matrix.M41, matrix.M42, matrix.M43, matrix.M44 };
		}
	}
}
