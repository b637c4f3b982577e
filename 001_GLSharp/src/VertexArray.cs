using System;
using System.Runtime.InteropServices;
using OpenTK.Graphics.OpenGL;

namespace GLSharp
{
	/// <summary>
	/// Vertex positions (n x 3 floats) handed to OpenGL as a client-side vertex array
	/// (SetPointer) or as a vertex buffer object (SetBuffer).
	/// </summary>
	public class VertexArray
	{
		float[,] data;
		GCHandle pinned;
		int buffer;
		bool uploaded;

		public float[,] Data
		{
			get { return data; }
			set
			{
				// The client array must not move while GL may read it, so it stays pinned.
				if (pinned.IsAllocated)
					pinned.Free();
				data = value;
				pinned = GCHandle.Alloc(data, GCHandleType.Pinned);
				uploaded = false;
			}
		}

		public void EnableClientState()
		{
			GL.EnableClientState(ArrayCap.VertexArray);
		}

		public void DisableClientState()
		{
			GL.DisableClientState(ArrayCap.VertexArray);
		}

		public void SetPointer()
		{
			GL.VertexPointer(3, VertexPointerType.Float, 0, pinned.AddrOfPinnedObject());
		}

		//頂点バッファを(初回に作成して)バインドし、Dataが変わっていれば送り直して、ポインタを設定します。
		public void SetBuffer()
		{
			if (buffer == 0)
				GL.GenBuffers(1, out buffer);
			GL.BindBuffer(BufferTarget.ArrayBuffer, buffer);
			if (!uploaded)
			{
				GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(data.Length * sizeof(float)), pinned.AddrOfPinnedObject(), BufferUsageHint.StaticDraw);
				uploaded = true;
			}
			GL.VertexPointer(3, VertexPointerType.Float, 0, IntPtr.Zero);
		}
	}
}
