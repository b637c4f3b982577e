using OpenTK.Graphics.OpenGL;

namespace GLSharp
{
	/// <summary>
	/// A Metasequoia material: colour (RGBA), the ambient, diffuse, specular and emission ratios of
	/// that colour, shininess (0 to 128), an optional texture and whether faces use vertex colours.
	/// </summary>
	public class Material
	{
		public string Name;
		public float[] Color;
		public float AmbientRatio;
		public float DiffuseRatio;
		public float SpecularRatio;
		public float EmissionRatio;
		public float shininess;
		public Texture2D texture;
		public bool vertexColor;

		public Material(string name, float r, float g, float b, float a, float amb, float dif, float spc, float emi, float power)
			: this(name, r, g, b, a, amb, dif, spc, emi, power, null)
		{
		}

		public Material(string name, float r, float g, float b, float a, float amb, float dif, float spc, float emi, float power, Texture2D texture)
		{
			Name = name;
			Color = new float[] { r, g, b, a };
			AmbientRatio = amb;
			DiffuseRatio = dif;
			SpecularRatio = spc;
			EmissionRatio = emi;
			shininess = power;
			this.texture = texture;
		}

		//面にマテリアルが無いときに使う白いマテリアル
		public static Material GetWhiteDefaultMaterial()
		{
			return new Material("default", 1f, 1f, 1f, 1f, 0.25f, 0.8f, 0f, 0f, 5f);
		}

		float[] Ratio(float ratio)
		{
			return new float[] { Color[0] * ratio, Color[1] * ratio, Color[2] * ratio, Color[3] };
		}

		/// <summary>
		/// Sets this material (and its texture, or none) as the current GL material and colour.
		/// </summary>
		public void Apply()
		{
			GL.Color4(Color);
			GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Ambient, Ratio(AmbientRatio));
			GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Diffuse, Ratio(DiffuseRatio));
			GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Specular, new float[] { SpecularRatio, SpecularRatio, SpecularRatio, 1f });
			GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Emission, Ratio(EmissionRatio));
			GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Shininess, System.Math.Min(shininess, 128f));
			if (texture != null)
			{
				GL.Enable(EnableCap.Texture2D);
				texture.Bind();
			}
			else
				GL.Disable(EnableCap.Texture2D);
		}
	}
}
