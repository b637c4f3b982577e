/*
 * Keeps a box as Min and Max corner arrays that grow point by point through Enclose. A new box
 * starts inverted, so the first Enclose sets both corners to that point. TransformVertexes and
 * Draw both work on the eight corners from Corners and both skip an empty box. Emptiness is tested
 * on the x axis only.
 */
using System;
using OpenTK.Graphics.OpenGL;

namespace GLSharp
{
	/// <summary>
	/// An axis-aligned bounding box. The empty box (Min above Max) encloses nothing and leaves any
	/// box it is merged with unchanged.
	/// </summary>
	public class AABB : ICloneable
	{
		public float[] Min = { float.MaxValue, float.MaxValue, float.MaxValue };
		public float[] Max = { float.MinValue, float.MinValue, float.MinValue };

		//空のボックスを作成します。
		public AABB()
		{
		}

		//指定したボックスをすべて囲むボックスを作成します。nullは無視されます。
		public AABB(AABB[] boxes)
		{
			// Enclosing the two corners of each box is enough, because the result is axis-aligned.
			foreach (AABB box in boxes)
				if (box != null && !box.IsEmpty)
				{
					Enclose(box.Min);
					Enclose(box.Max);
				}
		}

		public bool IsEmpty
		{
			get { return Min[0] > Max[0]; }
		}

		//点を囲むように広げます。
		public void Enclose(float[] point)
		{
			for (int i = 0; i < 3; i++)
			{
				Min[i] = Math.Min(Min[i], point[i]);
				Max[i] = Math.Max(Max[i], point[i]);
			}
		}

		float[][] Corners()
		{
			var corners = new float[8][];
			for (int i = 0; i < 8; i++)
				corners[i] = new float[] { (i & 1) == 0 ? Min[0] : Max[0], (i & 2) == 0 ? Min[1] : Max[1], (i & 4) == 0 ? Min[2] : Max[2] };
			return corners;
		}

		//8頂点を行列で変換し、それを囲むボックスにします。
		public void TransformVertexes(float[] matrix)
		{
			if (IsEmpty)
				return;
			float[][] corners = Corners();
			// The corners are read before the reset and re-enclosed after transformation, so a
			// rotated box grows to hold all eight.
			Min = new[] { float.MaxValue, float.MaxValue, float.MaxValue };
			Max = new[] { float.MinValue, float.MinValue, float.MinValue };
			foreach (float[] corner in corners)
				Enclose(Matrix.GetTransformedCoord(corner, matrix));
		}

		//ボックスを描画します。Linesなら12本の辺、Quadsなら6面、Pointsなら8頂点。
		public void Draw(PrimitiveType mode)
		{
			if (IsEmpty)
				return;
			float[][] c = Corners();
			int[] order;
			if (mode == PrimitiveType.Quads)
				order = new[] { 0, 2, 3, 1, 4, 5, 7, 6, 0, 1, 5, 4, 2, 6, 7, 3, 0, 4, 6, 2, 1, 3, 7, 5 };
			else if (mode == PrimitiveType.Points)
				order = new[] { 0, 1, 2, 3, 4, 5, 6, 7 };
			else
			{
				// Any mode other than Quads or Points is drawn as Lines.
				mode = PrimitiveType.Lines;
				// Each pair of indices is one of the 12 edges. The two indices of a pair differ in
				// one bit: first the x edges, then y, then z.
				order = new[] { 0, 1, 2, 3, 4, 5, 6, 7, 0, 2, 1, 3, 4, 6, 5, 7, 0, 4, 1, 5, 2, 6, 3, 7 };
			}
			GL.Begin(mode);
			foreach (int i in order)
				GL.Vertex3(c[i]);
			GL.End();
		}

		public object Clone()
		{
			AABB box = new AABB();
			// The arrays are copied so the two boxes don't share corners.
			box.Min = (float[])Min.Clone();
			box.Max = (float[])Max.Clone();
			return box;
		}
	}
}
