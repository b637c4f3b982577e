/*
 * Holds a model's transform as five arrays and combines them into one 4×4 matrix in
 * GetTransformMatrix, which ApplyPosition multiplies onto the current GL matrix. The Mult, Rotate
 * and Translate methods change the parts in place. The properties and Clone copy every array they
 * take or give, so arrays passed through them can be changed later without affecting the instance.
 */
using System;
using OpenTK.Graphics.OpenGL;

namespace GLSharp
{
	/// <summary>
	/// A model's transform relative to its parent, applied in this order:
	/// Translate(PositionWorld) × RotationMatrixWorld × Translate(PositionLocal) × RotationMatrixLocal × Scale.
	/// The properties take and give copies.
	/// </summary>
	public class Position : ICloneable
	{
		float[] positionWorld = new float[3];
		float[] positionLocal = new float[3];
		float[] scale = { 1f, 1f, 1f };
		float[] rotationMatrixWorld = Matrix.IdentityF;
		float[] rotationMatrixLocal = Matrix.IdentityF;

		public float[] PositionWorld { get { return (float[])positionWorld.Clone(); } set { positionWorld = (float[])value.Clone(); } }
		public float[] PositionLocal { get { return (float[])positionLocal.Clone(); } set { positionLocal = (float[])value.Clone(); } }
		public float[] Scale { get { return (float[])scale.Clone(); } set { scale = (float[])value.Clone(); } }
		public float[] RotationMatrixWorld { get { return (float[])rotationMatrixWorld.Clone(); } set { rotationMatrixWorld = (float[])value.Clone(); } }
		public float[] RotationMatrixLocal { get { return (float[])rotationMatrixLocal.Clone(); } set { rotationMatrixLocal = (float[])value.Clone(); } }

		//ワールド回転行列に回転行列を掛けます。fromLeftが真なら左から(rotation × 現在)、偽なら右から(現在 × rotation)。
		public void MultRotationOnWorld(float[] rotation, bool fromLeft)
		{
			// With fromLeft, the new rotation acts after the existing one, about the parent's
			// axes; otherwise it acts first, about the already-rotated axes. RotateOnWorld uses
			// the left form.
			rotationMatrixWorld = fromLeft ? Matrix.GetMultiplied(rotation, rotationMatrixWorld) : Matrix.GetMultiplied(rotationMatrixWorld, rotation);
		}

		//ローカル回転行列に回転行列を掛けます。
		public void MultRotationOnLocal(float[] rotation, bool fromLeft)
		{
			rotationMatrixLocal = fromLeft ? Matrix.GetMultiplied(rotation, rotationMatrixLocal) : Matrix.GetMultiplied(rotationMatrixLocal, rotation);
		}

		//親の座標系の軸 (x, y, z) の周りに angle 度回転します。
		public void RotateOnWorld(float angle, float x, float y, float z)
		{
			MultRotationOnWorld(Matrix.GetRotation(angle, x, y, z), true);
		}

		//親の座標系で平行移動します。
		public void TranslateOnWorld(float x, float y, float z)
		{
			// A new array replaces the stored one. For example, (1,2,3) moved by (0,0,-1) gives
			// (1,2,2).
			positionWorld = Vector.GetAdded(positionWorld, new float[] { x, y, z });
		}

		//親の座標系の指定した位置に移動します。
		public void TranslateAtWorld(float[] position)
		{
			// This goes through the property so the given array is copied.
			PositionWorld = position;
		}

		//この位置を現在の行列に掛けます。
		public void ApplyPosition()
		{
			GL.MultMatrix(GetTransformMatrix());
		}

		public float[] GetTransformMatrix()
		{
			// Following the product in the class summary, on a vertex the scale acts first and the
			// world translation last.
			float[] m = Matrix.IdentityF;
			Matrix.Translate(m, positionWorld);
			Matrix.Multiply(m, rotationMatrixWorld);
			Matrix.Translate(m, positionLocal);
			Matrix.Multiply(m, rotationMatrixLocal);
			Matrix.Scale(m, scale);
			return m;
		}

		public object Clone()
		{
			// MemberwiseClone alone would share the five arrays, so the properties hand the clone
			// copies of each.
			Position p = (Position)MemberwiseClone();
			p.positionWorld = PositionWorld;
			p.positionLocal = PositionLocal;
			p.scale = Scale;
			p.rotationMatrixWorld = RotationMatrixWorld;
			p.rotationMatrixLocal = RotationMatrixLocal;
			return p;
		}
	}
}
