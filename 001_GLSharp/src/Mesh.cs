using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK.Graphics.OpenGL;

namespace GLSharp
{
	/// <summary>
	/// Polygon mesh: vertexes, faces (Primitive) that index them, the materials the faces use and
	/// the display options that decide what Draw draws.
	/// </summary>
	public class Mesh : ICloneable
	{
		/// <summary>
		/// Where Draw takes vertex positions from: the Vertexes list, or VertexArray handed to GL
		/// as a client-side array or as a vertex buffer object.
		/// </summary>
		public enum VertexDataMode
		{
			VertexList,
			VertexPointer,
			VertexBuffer,
		}

		public List<float[]> Vertexes = new List<float[]>();
		public List<Primitive> Primitives = new List<Primitive>();
		public List<Material> Materials = new List<Material>();
		public ShadingModel ShadingModel = ShadingModel.Smooth;

		//スムージング角度(度)。この角度以下で接する面の法線が平均されます。
		public float SmoothingAngle = 59.5f;

		public VertexArray VertexArray;
		VertexDataMode vertexDataSource = VertexDataMode.VertexList;

		//計測済みの境界ボックス(頂点を変更するとnullに戻ります)。
		public AABB AABB;

		public bool showFaces = true;
		public bool hiddenByFaces = true;
		public bool showWireFrame = false;
		public bool wireframeUseFaceMaterial = false;
		public bool wireframeLighting = false;
		public float wireframeLineWidth = 1f;
		public bool showVertexPoints = false;
		public bool vertexPointsUseFaceMaterial = false;
		public bool vertexPointsLighting = false;
		public float pointSize = 3f;
		public bool showVertexNormals = false;
		public float vertexNormalLength = 1f;
		public float vertexNormalWidth = 1f;
		public bool showFaceNormals = false;
		public float faceNormalLength = 1f;
		public float faceNormalWidth = 1f;

		/// <summary>
		/// Switching away from VertexList copies Vertexes into VertexArray when there is none yet.
		/// </summary>
		public VertexDataMode VertexDataSource
		{
			get { return vertexDataSource; }
			set
			{
				if (value != VertexDataMode.VertexList && VertexArray == null)
				{
					float[,] data = new float[Vertexes.Count, 3];
					for (int i = 0; i < Vertexes.Count; i++)
						for (int j = 0; j < 3; j++)
							data[i, j] = Vertexes[i][j];
					VertexArray = new VertexArray { Data = data };
				}
				vertexDataSource = value;
			}
		}

		float[] GetVertex(int i)
		{
			if (vertexDataSource == VertexDataMode.VertexList)
				return Vertexes[i];
			float[,] data = VertexArray.Data;
			return new float[] { data[i, 0], data[i, 1], data[i, 2] };
		}

		int VertexCount
		{
			get { return vertexDataSource == VertexDataMode.VertexList ? Vertexes.Count : VertexArray.Data.GetLength(0); }
		}

		public void MeasureAABB()
		{
			AABB = new AABB();
			for (int i = 0; i < VertexCount; i++)
				AABB.Enclose(GetVertex(i));
		}

		/// <summary>
		/// Face normals (Newell's method), and per-corner vertex normals averaging the normals of
		/// the faces at that vertex that meet this face within SmoothingAngle.
		/// </summary>
		public void GenNormals()
		{
			var facesAtVertex = new List<Primitive>[VertexCount];
			foreach (Primitive p in Primitives)
			{
				float[] n = new float[3];
				for (int k = 0; k < p.vertexIndex.Length; k++)
				{
					float[] a = GetVertex(p.vertexIndex[k]), b = GetVertex(p.vertexIndex[(k + 1) % p.vertexIndex.Length]);
					n[0] += (a[1] - b[1]) * (a[2] + b[2]);
					n[1] += (a[2] - b[2]) * (a[0] + b[0]);
					n[2] += (a[0] - b[0]) * (a[1] + b[1]);
				}
				p.normal = Vector.GetNormalized(n);
				foreach (int v in p.vertexIndex)
					(facesAtVertex[v] ?? (facesAtVertex[v] = new List<Primitive>())).Add(p);
			}
			float cosLimit = (float)Math.Cos(SmoothingAngle * Math.PI / 180.0);
			foreach (Primitive p in Primitives)
			{
				p.vertexNormals = new float[p.vertexIndex.Length][];
				for (int k = 0; k < p.vertexIndex.Length; k++)
				{
					float[] sum = new float[3];
					foreach (Primitive other in facesAtVertex[p.vertexIndex[k]])
						if (other == p || Vector.Dot(other.normal, p.normal) >= cosLimit)
							sum = Vector.GetAdded(sum, other.normal);
					p.vertexNormals[k] = Vector.GetNormalized(sum);
				}
			}
		}

		// Applies f to every normal GenNormals made.
		void TransformNormals(Func<float[], float[]> f)
		{
			foreach (Primitive p in Primitives)
			{
				if (p.normal != null)
					p.normal = Vector.GetNormalized(f(p.normal));
				if (p.vertexNormals != null)
					for (int k = 0; k < p.vertexNormals.Length; k++)
						p.vertexNormals[k] = Vector.GetNormalized(f(p.vertexNormals[k]));
			}
		}

		// Applies f to every vertex: in Vertexes and in VertexArray, which is drawn in the
		// VertexPointer and VertexBuffer modes.
		void TransformVertexes(Action<float[]> f)
		{
			foreach (float[] v in Vertexes)
				f(v);
			if (VertexArray != null)
			{
				float[,] data = VertexArray.Data;
				for (int i = 0; i < data.GetLength(0); i++)
				{
					float[] v = { data[i, 0], data[i, 1], data[i, 2] };
					f(v);
					for (int j = 0; j < 3; j++)
						data[i, j] = v[j];
				}
				VertexArray.Data = data;
			}
			AABB = null;
		}

		public void ScaleVertexes(float x, float y, float z)
		{
			TransformVertexes(v => Vector.Scale(v, x, y, z));
			TransformNormals(n => new float[] { n[0] / x, n[1] / y, n[2] / z });
		}

		//頂点を行列で変換します(法線は回転部分で変換されます)。
		public void TransformVertices(float[] matrix)
		{
			TransformVertexes(v => Matrix.TransformCoord(v, matrix));
			float[] rotation = (float[])matrix.Clone();
			rotation[12] = rotation[13] = rotation[14] = 0f;
			TransformNormals(n => Matrix.GetTransformedCoord(n, rotation));
		}

		//マテリアル順に面を並べ替えます(同じマテリアルの中の順序は保たれます)。
		public void SortPrimitives()
		{
			Primitives = Primitives.OrderBy(p => p.material).ToList();
		}

		/// <summary>
		/// Adds the mirror image of the mesh across each plane axis names (x = 0 for X). With
		/// connect, a vertex within distance of the plane is shared by both halves.
		/// </summary>
		public void Mirror(Axis axis, bool connect, float distance)
		{
			for (int a = 0; a < 3; a++)
			{
				if (((int)axis & (1 << a)) == 0)
					continue;
				int count = Vertexes.Count;
				int[] map = new int[count];
				for (int i = 0; i < count; i++)
				{
					float[] v = Vertexes[i];
					if (connect && Math.Abs(v[a]) <= Math.Max(distance, 0f))
					{
						map[i] = i;
						continue;
					}
					float[] m = (float[])v.Clone();
					m[a] = -m[a];
					map[i] = Vertexes.Count;
					Vertexes.Add(m);
				}
				int faces = Primitives.Count;
				for (int f = 0; f < faces; f++)
				{
					// The mirror image turns the other way round, so the order is reversed.
					Primitive p = Primitives[f].Clone();
					p.vertexIndex = p.vertexIndex.Select(i => map[i]).Reverse().ToArray();
					if (p.uv != null)
						p.uv = p.uv.Reverse().ToArray();
					if (p.vertexColor != null)
						p.vertexColor = p.vertexColor.Reverse().ToArray();
					Primitives.Add(p);
				}
			}
			AABB = null;
		}

		public object Clone()
		{
			Mesh mesh = (Mesh)MemberwiseClone();
			mesh.Vertexes = Vertexes.Select(v => (float[])v.Clone()).ToList();
			mesh.Primitives = Primitives.Select(p => p.Clone()).ToList();
			mesh.Materials = new List<Material>(Materials);
			if (VertexArray != null)
				mesh.VertexArray = new VertexArray { Data = (float[,])VertexArray.Data.Clone() };
			if (AABB != null)
				mesh.AABB = (AABB)AABB.Clone();
			return mesh;
		}

		#region Draw

		void Vertex(int i)
		{
			if (vertexDataSource == VertexDataMode.VertexList)
				GL.Vertex3(Vertexes[i]);
			else
				GL.ArrayElement(i);
		}

		static PrimitiveType FaceType(int corners)
		{
			return corners == 1 ? PrimitiveType.Points : corners == 2 ? PrimitiveType.Lines : corners == 3 ? PrimitiveType.Triangles : PrimitiveType.Polygon;
		}

		/// <summary>
		/// Draws what the display options say: faces with their materials, then wireframe, vertex
		/// points and normals, hidden by the faces or drawn over them (hiddenByFaces).
		/// </summary>
		public void Draw(IRenderingParams renderingParams)
		{
			GL.PushAttrib(AttribMask.AllAttribBits);
			GL.ShadeModel(ShadingModel);
			if (vertexDataSource != VertexDataMode.VertexList)
			{
				VertexArray.EnableClientState();
				if (vertexDataSource == VertexDataMode.VertexBuffer)
					VertexArray.SetBuffer();
				else
					VertexArray.SetPointer();
			}

			if (showFaces)
			{
				// Pushes the faces back a little, so lines drawn on them are not hidden by them.
				GL.Enable(EnableCap.PolygonOffsetFill);
				GL.PolygonOffset(1f, 1f);
				DrawFaces();
				GL.Disable(EnableCap.PolygonOffsetFill);
			}
			if (!hiddenByFaces)
				GL.Disable(EnableCap.DepthTest);
			if (showWireFrame)
			{
				GL.LineWidth(wireframeLineWidth);
				DrawCorners(PrimitiveType.LineLoop, wireframeUseFaceMaterial, wireframeLighting);
			}
			if (showVertexPoints)
			{
				GL.PointSize(pointSize);
				DrawCorners(PrimitiveType.Points, vertexPointsUseFaceMaterial, vertexPointsLighting);
			}
			if (showVertexNormals || showFaceNormals)
				DrawNormals();

			if (vertexDataSource != VertexDataMode.VertexList)
			{
				if (vertexDataSource == VertexDataMode.VertexBuffer)
					GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
				VertexArray.DisableClientState();
			}
			GL.PopAttrib();
		}

		void DrawFaces()
		{
			int current = -1;
			foreach (Primitive p in Primitives)
			{
				Material material = Materials[p.material];
				if (p.material != current)
				{
					material.Apply();
					current = p.material;
				}
				bool colors = material.vertexColor && p.vertexColor != null;
				if (colors)
				{
					GL.ColorMaterial(MaterialFace.FrontAndBack, ColorMaterialParameter.AmbientAndDiffuse);
					GL.Enable(EnableCap.ColorMaterial);
				}
				GL.Begin(FaceType(p.vertexIndex.Length));
				for (int k = 0; k < p.vertexIndex.Length; k++)
				{
					if (ShadingModel == ShadingModel.Smooth && p.vertexNormals != null)
						GL.Normal3(p.vertexNormals[k]);
					else if (p.normal != null)
						GL.Normal3(p.normal);
					if (p.uv != null && material.texture != null)
						GL.TexCoord2(p.uv[k]);
					if (colors)
						GL.Color4(p.vertexColor[k]);
					Vertex(p.vertexIndex[k]);
				}
				GL.End();
				if (colors)
				{
					GL.Disable(EnableCap.ColorMaterial);
					current = -1;
				}
			}
		}

		// Lines or points through each face's corners, in the face's material or in white.
		void DrawCorners(PrimitiveType type, bool useFaceMaterial, bool lighting)
		{
			GL.Disable(EnableCap.Texture2D);
			if (lighting) GL.Enable(EnableCap.Lighting); else GL.Disable(EnableCap.Lighting);
			GL.Color4(1f, 1f, 1f, 1f);
			foreach (Primitive p in Primitives)
			{
				if (useFaceMaterial)
				{
					Materials[p.material].Apply();
					GL.Disable(EnableCap.Texture2D);
				}
				GL.Begin(type);
				for (int k = 0; k < p.vertexIndex.Length; k++)
				{
					if (p.vertexNormals != null)
						GL.Normal3(p.vertexNormals[k]);
					Vertex(p.vertexIndex[k]);
				}
				GL.End();
			}
		}

		void DrawNormals()
		{
			GL.Disable(EnableCap.Lighting);
			GL.Disable(EnableCap.Texture2D);
			foreach (Primitive p in Primitives)
			{
				if (showVertexNormals && p.vertexNormals != null)
				{
					GL.LineWidth(vertexNormalWidth);
					GL.Color3(0f, 1f, 0f);
					GL.Begin(PrimitiveType.Lines);
					for (int k = 0; k < p.vertexIndex.Length; k++)
					{
						float[] v = GetVertex(p.vertexIndex[k]);
						GL.Vertex3(v);
						GL.Vertex3(Vector.GetAdded(v, Vector.GetScaled(p.vertexNormals[k], vertexNormalLength)));
					}
					GL.End();
				}
				if (showFaceNormals && p.normal != null)
				{
					float[] center = new float[3];
					foreach (int i in p.vertexIndex)
						center = Vector.GetAdded(center, GetVertex(i));
					center = Vector.GetScaled(center, 1f / p.vertexIndex.Length);
					GL.LineWidth(faceNormalWidth);
					GL.Color3(0f, 0f, 1f);
					GL.Begin(PrimitiveType.Lines);
					GL.Vertex3(center);
					GL.Vertex3(Vector.GetAdded(center, Vector.GetScaled(p.normal, faceNormalLength)));
					GL.End();
				}
			}
		}

		#endregion
	}
}
