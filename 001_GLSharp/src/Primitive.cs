namespace GLSharp
{
	/// <summary>
	/// One face of a mesh: 1 to n vertex indexes with optional per-vertex uv and colour, the
	/// index of its material in the mesh, and the normals GenNormals computes.
	/// </summary>
	public class Primitive
	{
		public int[] vertexIndex;
		public float[][] uv;
		public float[][] vertexColor;
		public int material;
		public float[] normal;
		public float[][] vertexNormals;

		public Primitive Clone()
		{
			Primitive p = (Primitive)MemberwiseClone();
			p.vertexIndex = (int[])vertexIndex.Clone();
			if (vertexNormals != null)
				p.vertexNormals = (float[][])vertexNormals.Clone();
			return p;
		}
	}
}
