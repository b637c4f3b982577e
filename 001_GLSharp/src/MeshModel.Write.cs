using System.Collections.Generic;
using System.IO;

namespace GLSharp
{
    public partial class MeshModel
    {
        /// <summary>
        /// Writes the Material chunk's lines. Each texture gets one image path beside the .mqo
        /// file (NAME_texN.png), which WriteMaterial writes and saves to when genTextureImages is
        /// set.
        /// </summary>
        static private void WriteMaterials(StreamWriter sw, List<Material> materials, string fileName, bool genTextureImages)
        {
            var texturePath = new Dictionary<Texture2D, string>();
            string basePath = Path.Combine(Path.GetDirectoryName(fileName), Path.GetFileNameWithoutExtension(fileName));
            foreach (Material mat in materials)
                if (mat.texture != null && !texturePath.ContainsKey(mat.texture))
                    texturePath[mat.texture] = basePath + "_tex" + texturePath.Count + ".png";
            for (int i = 0; i < materials.Count; i++)
                WriteMaterial(sw, materials[i], materials[i].Name ?? "mat" + i, fileName, genTextureImages, texturePath);
        }
    }
}
