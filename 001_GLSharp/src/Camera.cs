using OpenTK.Graphics.OpenGL;

namespace GLSharp
{
	/// <summary>
	/// A viewpoint: eye position, the point looked at and the up direction.
	/// </summary>
	public class Camera
	{
		public float[] Eye;
		public float[] Target;
		public float[] Up;

		public Camera(float[] eye, float[] target, float[] up)
		{
			Eye = eye;
			Target = target;
			Up = up;
		}

		//視線方向の単位ベクトル
		public float[] GetDirectionalVectorNormalized()
		{
			return Vector.GetNormalized(Vector.GetSubed(Target, Eye));
		}

		//画面の右方向の単位ベクトル
		public float[] GetHorizontalVectorNormalized()
		{
			return Vector.GetNormalized(Vector.Cross(GetDirectionalVectorNormalized(), Up));
		}

		//画面の上方向の単位ベクトル
		public float[] GetVerticalVectorNormalized()
		{
			return Vector.GetNormalized(Vector.Cross(GetHorizontalVectorNormalized(), GetDirectionalVectorNormalized()));
		}
	}

	/// <summary>
	/// The modelview and projection matrices and the viewport used for a drawing, read from GL.
	/// </summary>
	public class TransformMatrixes
	{
		public double[] Modelview = new double[16];
		public double[] Projection = new double[16];
		public int[] Viewport = new int[4];

		//現在のOpenGLの状態から作成します。
		public TransformMatrixes()
		{
			GL.GetDouble(GetPName.ModelviewMatrix, Modelview);
			GL.GetDouble(GetPName.ProjectionMatrix, Projection);
			GL.GetInteger(GetPName.Viewport, Viewport);
		}
	}

	/// <summary>
	/// Reads the current GL matrix state.
	/// </summary>
	public static class glp
	{
		public static MatrixMode CurrentMatrixMode
		{
			get { return (MatrixMode)GL.GetInteger(GetPName.MatrixMode); }
		}

		public static double[] CurrentModelviewMatrixDouble
		{
			get
			{
				double[] m = new double[16];
				GL.GetDouble(GetPName.ModelviewMatrix, m);
				return m;
			}
		}

		public static float[] CurrentModelviewMatrixFloat
		{
			get
			{
				float[] m = new float[16];
				GL.GetFloat(GetPName.ModelviewMatrix, m);
				return m;
			}
		}
	}
}
