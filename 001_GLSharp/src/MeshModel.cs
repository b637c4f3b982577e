/*
 * Loads MQO text models into a tree of MeshModel nodes, draws each node's Mesh, pushes display
 * settings down the tree, and writes trees back out as MQO text. LoadMqoOnConstruction parses the
 * Material chunk with ParseMaterial and each Object chunk with ReadMQObjectFromFile, which uses
 * ParsePrimitiveLine for faces and seeks the base stream for binary Vector data. Each object is
 * hung under a parent chosen by depth and its transforms are baked into its vertices;
 * FinalizeLoading then resets the local transforms. Saving flattens the trees, tracks matrices and
 * parent indexes on stacks, and writes each non-carrier object through WriteMQObject,
 * WriteVertexes and WriteFaces.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using OpenTK;
using OpenTK.Input;
using OpenTK.Graphics;
using OpenTK.Platform;
using OpenTK.Graphics.OpenGL;
using System.IO;
using System.Reflection;

namespace GLSharp
{
    public partial class MeshModel : Model, ICloneable
    {

        #region // MQOファイル解析定数

        /// <summary>
        /// Each constant is compared with the first space-separated token of a trimmed line, by
        /// exact, case-sensitive string equality. Material and Object are matched at the top level
        /// of the file in LoadMqoOnConstruction. The MQObj constants are matched only inside an
        /// Object block by ReadMQObjectFromFile, so the same word at the wrong level is ignored.
        /// </summary>
        const string MQOChunkMaterial = "Material";
        const string MQOChunkObject = "Object";
        const string MQObjChunkVisible = "visible";
        const string MQObjChunkFacet = "facet";
        const string MQObjChunkShading = "shading";
        const string MQObjChunkScale = "scale";
        const string MQObjChunkRotation = "rotation";
        const string MQObjChunkTranslation = "translation";
        const string MQObjChunkDepth = "depth";
        const string MQObjChunkMirror = "mirror";
        const string MQObjChunkMirrorAxis = "mirror_axis";
        const string MQObjChunkMirrorDistance = "mirror_dis";
        const string MQObjChunkVertex = "vertex";
        const string MQObjChunkFace = "face";
        const string MQObjChunkBVertex = "BVertex";
        const string MQObjChunkVector = "Vector";

        #endregion

        #region // インナークラス
        /// <summary>
        /// MQO読み込み時の設定を格納するクラス。
        /// </summary>
        public class MQOLoadingParams
        {

            /// <summary>
            /// テクスチャの読み込み時にミップマップを有効にするかどうか。
            /// </summary>
            public bool TextureMipmap = true;

            /// <summary>
            /// テクスチャの読み込み時に<see cref="GLSharp.Texture2D.AnisotropicFilter"/>を有効にするかどうか
            /// </summary>
            public bool TexturerAnisotropicFilte = true;

            /// <summary>
            /// <see cref="TexturerAnisotropicFilte"/>が<code>false</code>のとき
            /// 、<see cref="GLSharp.Texture2D.AnisotropicFilter"/>に指定する数値。
            /// この値の有効な範囲は、0以上２の乗数。
            /// </summary>
            public float AnisotropicFilterParam = 4f;
        }
        #endregion

        /// <summary>
        /// メッシュを取得、または設定します。
        /// </summary>
        public Mesh mesh = null;

        // MQO読み込み部分で使用する値
        private enum MQOMirrorType
        {
            /// <summary>
            /// The file's mirror value is cast straight to this enum, so the order gives 0 = None,
            /// 1 = Separate and 2 = Connect. A number outside that range still differs from None,
            /// so ReadMQObjectFromFile calls Mesh.Mirror for it with the connect argument false.
            /// </summary>
            None,
            Separate,
            Connect
        }

        // テクスチャ読み込み失敗時の処理(MQO専用)
        private static bool ignoreTextureFileException;


        /// <summary>
        /// Get a value that indicates whether this Model can select or not.
        /// If the property is true when this get selected, OpenGLControl3DR pass mouse event to this or
        /// if this contain child.
        /// </summary>
        public override bool Selectable
        {
            // Reads the protected selectable field, which starts true. There is no setter, so only
            // this class or a subclass can change it.
            get { return selectable; }
        }

        /// <summary>
        /// このモデルのバウンディングボックスを計測して返します。
        /// </summary>
        public override AABB AABB
        {
            get
            {
                // A model with no mesh reports a new, default AABB. Otherwise the mesh's box is
                // measured only when the mesh has none yet, and the caller receives the result of
                // Clone rather than the mesh's own instance.
                if (mesh == null)
                    return new AABB();
                AABB aabb = mesh.AABB;
                if (aabb == null)
                {
                    mesh.MeasureAABB();
                    aabb = mesh.AABB;
                }
                return (AABB)aabb.Clone();
            }
        }


        /// <summary>
        /// <see cref="MeshModel"/>でMQOを読み込む時、テクスチャファイルの読み込み失敗時にExceptionを送出するかどうかを取得または設定します。
        /// </summary>
        public static bool IgnoreMQOTextureFileLoadException
        {
            // The backing field is static, so the setting holds for every MeshModel load in the
            // process, not per instance. ParseMaterial reads it in its catch block: when it is
            // true, the material is built without a texture and loading goes on; when it is false,
            // the exception is rethrown and the constructor aborts.
            get { return ignoreTextureFileException; }
            set { ignoreTextureFileException = value; }
        }

        /// <summary>
        /// Starts true, so a newly built MeshModel reports itself as selectable through Selectable.
        /// </summary>
        protected bool selectable = true;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MeshModel"/> class.
        /// </summary>
        public MeshModel()
        {
            // While mesh is null, Draw and CallList return without drawing and AABB gives an empty
            // box. The Set...WithChildren methods then touch only the children, until a mesh is
            // assigned.
            mesh = null;
            Name = "no_name";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeshModel"/> class.
        /// </summary>
        /// <param name="mqoFilePath">mqoファイルのパスを指定します。</param>
        /// <exception cref="ArgumentNullException"><paramref name="mqoFilePath"/><code>== null</code></exception>
        /// <param name="scale">メッシュを生成する際に、メッシュをスケーリングする比率を指定します。</param>
        /// <param name="displayListEnabled">ディスプレイリストを使用して描画するかどうかを指定します。</param>
        public MeshModel(string mqoFilePath, string name, float scale, bool displayListEnabled, MQOLoadingParams options)
        {
            // A null assembly selects the disk path in LoadMqoOnConstruction. The file must exist
            // on disk, and relative texture names are resolved against the file's folder.
            LoadMqoOnConstruction(null, mqoFilePath, name, scale, displayListEnabled, options);
        }

        public MeshModel(Assembly assembly, string mqoFilePath, string name, float scale, bool displayListEnabled, MQOLoadingParams options)
        {
            // The null check matters because LoadMqoOnConstruction treats a null assembly as a
            // request to read from disk. With an assembly, both the MQO data and its textures are
            // read as embedded resources.
            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }
            LoadMqoOnConstruction(assembly, mqoFilePath, name, scale, displayListEnabled, options);
        }

        /// <summary>
        /// Fills this model from one MQO document. This model becomes a carrier root without a
        /// mesh, and every Object chunk becomes a child MeshModel. Chunks are handled in file
        /// order, so a Material chunk only affects the objects after it. An Object that comes
        /// before any Material chunk gets a one-entry list holding the white default material.
        /// </summary>
        private void LoadMqoOnConstruction(Assembly assembly, string mqoFilePath, string name, float scale, bool displayListEnabled, MQOLoadingParams options)
        {
            // An empty string is rejected with the same ArgumentNullException as null.
            if (String.IsNullOrEmpty(mqoFilePath))
            {
                throw new ArgumentNullException("mqoFilePath");
            }

            // アセンブリが指定された場合は無視される。
            string currentDir = null;
            // Only the disk path records the current directory and checks that the file exists.
            // With an assembly, currentDir stays null and the finally block leaves the current
            // directory alone.
            if (assembly == null)
            {
                currentDir = System.Environment.CurrentDirectory;
                if (!File.Exists(mqoFilePath))
                {
                    throw new FileNotFoundException("ファイルが見つかりません。 : " + mqoFilePath, mqoFilePath);
                }
            }

            // Set name
            Name = name;

            // Set this carrier
            Carrier = true;

            // The same flag is copied to each child object after it is read, so the whole tree
            // shares one display-list setting.
            DisplayListEnabled = displayListEnabled;

            StreamReader sr = null;
            Material[] mats = null;
            string line, line2;
            string[] values;
            // cur holds the most recently placed object that had a depth line. The next object's
            // depth is compared with cur's to choose its parent.
            MeshModel cur = this;

            if (assembly != null)
            {
                // load 
                String asmName = assembly.GetName().Name;
                // A resource name is the assembly's simple name, a dot and the given path. An
                // assembly named Models and the path car.mqo give Models.car.mqo. A name with no
                // matching resource makes GetManifestResourceStream return null, which raises the
                // ArgumentException below.
                String reName = asmName + "." + mqoFilePath;
                Stream stream = assembly.GetManifestResourceStream(reName);
                if (stream == null)
                    throw new ArgumentException("指定したファイルが見つかりません。", "mqoFilePath");
                // Encoding.Default is used here, in the disk branch, and again when the Vector
                // chunk's header line is turned into bytes. Because all three agree, the byte
                // search matches the text the reader decoded.
                sr = new StreamReader(stream, Encoding.Default);
            }
            else
            {
                var fs = new FileStream(mqoFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                // The 1024-byte buffer size is the same number as the window that the Vector chunk
                // reader rewinds through when it looks for its binary payload.
                sr = new StreamReader(fs, Encoding.Default, true, 1024);

                // current directory
                string directory = Path.GetDirectoryName(Path.GetFullPath(mqoFilePath));
                // Texture names in tex(...) are checked with File.Exists and loaded by relative
                // path, so the current directory is switched to the MQO file's folder for the
                // whole parse. The switch is process-wide and affects any other code that resolves
                // relative paths in the meantime.
                System.Environment.CurrentDirectory = directory;
            }

            try
            {
                // Read over header
                line = sr.ReadLine();
                // The first line must equal the header text exactly, with no trimming. Anything
                // else, including an empty file, stops the load with an Exception before any chunk
                // is read.
                if (line != "Metasequoia Document")
                {
                    throw new Exception("This file is not mqo file.");
                }

                // Read all data
                TextureDictionaly texDict = new TextureDictionaly();
                // One TextureDictionaly serves the whole load, so the mipmap and anisotropic
                // settings from options apply to every texture. options must not be null.
                texDict.buildMipMaps = options.TextureMipmap;
                texDict.useAnisotropicFilter = options.TexturerAnisotropicFilte;
                texDict.anisotropicFilterParam = options.AnisotropicFilterParam;
                // End of the last binary Vector payload read; the next search starts there.
                long vectorEnd = 0;
                // Each line is trimmed and split on single spaces, and only its first token is
                // tested. Lines of other top-level blocks, such as Scene, match neither keyword
                // and are passed over one line at a time.
                while ((line = sr.ReadLine()) != null)
                {
                    line = line.Trim();
                    values = line.Split(' ');
                    if (values[0] == MQOChunkMaterial)
                    {
                        // The array gets one slot more than the count, and that last slot holds
                        // the white default material. ParsePrimitiveLine falls back to the last
                        // index when a face has no M(...) entry. For Material 2 {, the array has
                        // length 3, with materials at 0 and 1 and the default at 2.
                        int matCount = Convert.ToInt32(line.Split(' ')[1]);
                        mats = new Material[matCount + 1];
                        for (int i = 0; i < matCount; i++)
                        {
                            line = sr.ReadLine();
                            mats[i] = ParseMaterial(line, texDict, assembly);
                        }
                        mats[matCount] = Material.GetWhiteDefaultMaterial();
                        // Exactly matCount lines are read as materials, so each material must sit
                        // on one line and the closing brace must follow directly.
                        sr.ReadLine();  // Read over '}'
                    }

                    else if (values[0] == MQOChunkObject)
                    {
                        if (mats == null)
                            mats = new Material[] { Material.GetWhiteDefaultMaterial() };
                        // The object name is the text between the first two double quotes, so
                        // Object "body" { gives body.
                        line2 = line.Trim().Split('\"')[1];
                        // Smooth is only the starting shading; a shading line inside the block
                        // overrides it. vectorEnd is passed by reference so that each Vector chunk
                        // starts its search after the previous binary payload.
                        MeshModel m = ReadMQObjectFromFile(sr, line2, OpenTK.Graphics.OpenGL.ShadingModel.Smooth, mats, scale, ref vectorEnd);
                        m.DisplayListEnabled = displayListEnabled;

                        // ReadMQObjectFromFile returns depth -1 when the block had no depth line,
                        // and the file's depth plus one otherwise. A depth-less object is set to 0
                        // and hung straight under this root without becoming cur, so the objects
                        // after it are placed relative to the earlier cur.
                        if (m.depth == -1)
                        {
                            m.depth = 0;
                            this.Children.Add(m);
                        }
                        else if (m.depth == cur.depth)
                        {
                            cur.Parent.Children.Add(m);
                            cur = m;
                        }
                        else if (m.depth == (cur.depth + 1))
                        {
                            cur.Children.Add(m);
                            cur = m;
                        }
                        else if (m.depth < cur.depth)
                        {
                            int num = cur.depth - m.depth;
                            for (int i = 0; i < num; i++)
                                cur = (MeshModel)cur.Parent;
                            cur.Parent.Children.Add(m);
                            cur = m;
                        }

                        // GenNormals runs here, before the vertices are scaled and transformed
                        // below.
                        m.mesh.GenNormals();
                        // A scale of exactly 1 skips this step. Otherwise the vertices and both
                        // position vectors are scaled by the same factor on all three axes.
                        if (scale != 1.0f)
                        {
                            // 大きさを調整
                            m.mesh.ScaleVertexes(scale, scale, scale);
                            m.Position.PositionWorld = Vector.GetScaled(m.Position.PositionWorld, scale);
                            m.Position.PositionLocal = Vector.GetScaled(m.Position.PositionLocal, scale);
                        }
                        // The world position is taken before the parent's scale is applied, so the
                        // difference between the two can be used as an extra translation below.
                        float[] befpos = m.Position.PositionWorld;

                        // 子要素の原点座標の大きさを調整
                        m.Position.Scale = Vector.GetScaled(m.Position.Scale, m.Parent.Position.Scale);
                        m.Position.PositionWorld = Vector.GetScaled(m.Position.PositionWorld, m.Parent.Position.Scale);

                        // =================
                        // 親と位置を合わせる
                        // =================

                        // 原点座標の位置を調整
                        float[] translate_temp = Vector.GetSubed(befpos, m.Position.PositionWorld);

                        // ローカル回転行列に反映
                        float[] matRot = m.Position.RotationMatrixLocal;
                        // The local rotation matrix gets the offset translation, then the local
                        // position, then the parent's local rotation matrix. A parent read earlier
                        // in this loop already carries its own ancestors in that matrix. The
                        // result is stored back and applied to every vertex, so the vertices hold
                        // their final coordinates before FinalizeLoading resets the local
                        // transforms.
                        Matrix.Translate(matRot, translate_temp);

                        // ローカル座標を反映
                        Matrix.Translate(matRot, m.Position.PositionLocal);
                        Matrix.Multiply(matRot, m.Parent.Position.RotationMatrixLocal);
                        m.Position.RotationMatrixLocal = matRot;
                        m.mesh.TransformVertices(matRot);

                        // Sort Primitives
                        m.mesh.SortPrimitives();

                        // Measure AABB
                        m.mesh.MeasureAABB();
                    }
                }
            }
            finally
            {
                // とじる
                sr.Close();
                // The loader changes the process-wide current directory to the model's folder so
                // relative texture paths resolve. It is restored here, also when parsing throws.
                if (assembly == null)
                    System.Environment.CurrentDirectory = currentDir;
            }
            // FinalizeLoading runs only after the whole file has parsed, because each child's
            // local matrix is still read while that child's own children are being placed.
            FinalizeLoading();
        }

        /// <summary>
        /// メッシュの読み込み時に、BallModel群からMeshModelに変形する。
        /// </summary>
        private void FinalizeLoading()
        {
            // The vertices already carry each object's local position, rotation and scale from the
            // load. These are reset to zero, identity and one so they are not applied a second
            // time; the world position is left as it is. The reset recurses only through MeshModel
            // children, so the subtree under any other model type keeps its values.
            this.Position.PositionLocal = new float[3];
            this.Position.RotationMatrixLocal = Matrix.IdentityF;
            this.Position.Scale = new float[] { 1f, 1f, 1f };

            // Complete load
            MeshModel child;
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] is MeshModel)
                {
                    child = (MeshModel)Children[i];
                    child.FinalizeLoading();
                }
            }
        }

        /// <summary>
        /// Mqoファイルを読み込むときにマテリアルをパースするメソッド
        /// </summary>
        /// <param name="line">ファイルから読み込んだデータ1行分</param>
        private static Material ParseMaterial(string line, TextureDictionaly texDict, Assembly assembly)
        {
            // Parse material info
            int pos;
            // A material line has the form "name" col(r g b a) dif(x) amb(x) emi(x) spc(x)
            // power(x), with optional vcol(1) and tex("file"). The name runs from index 1 to the
            // next double quote: for "skin" col(...) the quote is at 5, and Substring(1, 4) gives
            // skin.
            line = line.Trim();

            pos = line.IndexOf('\"', 1);
            string name = line.Substring(1, pos - 1);
            float[] rgba = new float[4];
            bool vertexColor = false;
            Material mat;

            // Vertex color
            string vertexColorParam = "vcol(1)";
            // Only the exact text vcol(1) turns vertex colours on. vcol(0) or a missing entry
            // leaves the flag false.
            vertexColor = (0 <= (pos = line.IndexOf(vertexColorParam)));

            // The leading space keeps this search from matching the col( inside vcol(1). Four
            // colour values are expected, since indexes 0 to 3 are read when the Material is
            // built.
            rgba = ParseMatValues(line, " col(", ')');
            // All five keys are read the same way, each from its first occurrence in the line,
            // with float.Parse. float.Parse follows the current culture's number format.
            float dif = ParseMatValue(line, "dif(", ')');
            float amb = ParseMatValue(line, "amb(", ')');
            float spc = ParseMatValue(line, "spc(", ')');
            float emi = ParseMatValue(line, "emi(", ')');
            float power = ParseMatValue(line, "power(", ')');
            // The Metasequoia power value is multiplied by 1.28 before it is stored as shininess.
            // For example, 100 becomes 128. The save path divides it back.
            power *= 1.28f;     // Metasequoia specular(0.0f to 1.0f) -> OpenGL specular(0.0f to 128.0f)

            // The texture name lies between tex( and the next ), with the surrounding double
            // quotes trimmed, so tex("wood.png") gives wood.png. The > 0 test is enough because a
            // material line starts with the quoted name.
            if ((pos = line.IndexOf("tex(")) > 0)
            {
                // テクスチャがあった場合、読み込む。ファイル名はダブルコーテーションでくくられている
                pos += 4;
                int pos2 = line.IndexOf(")", pos);
                string texNameLine = line.Substring(pos, pos2 - pos).Trim('\"');

                // テクスチャ読み込み失敗時は真っ白なテクスチャを使用
                try
                {
                    // Embedded textures follow the same naming rule as the MQO resource: the
                    // assembly's simple name, a dot and the texture name. They are looked up
                    // through the dictionary's two-argument indexer.
                    if (assembly != null)
                    {
                        // load
                        String asmName = assembly.GetName().Name;
                        String reName = asmName + "." + texNameLine;
                        mat = new Material(name, rgba[0], rgba[1], rgba[2], rgba[3], amb, dif, spc, emi, power,
                            texDict[reName, assembly]);
                    }
                    else
                    {
                        // The name is checked relative to the current directory, which the loader
                        // has switched to the MQO file's folder.
                        if (!File.Exists(texNameLine))
                        {
                            throw new FileNotFoundException("テクスチャファイルが見つかりません。 : " + texNameLine, texNameLine);
                        }
                        mat = new Material(name, rgba[0], rgba[1], rgba[2], rgba[3], amb, dif, spc, emi, power, texDict[texNameLine]);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the lookup or the check lands here, not only a missing
                    // file. When the static flag is set, the material keeps all its colour values
                    // and only lacks the texture.
                    if (ignoreTextureFileException)
                    {
                        mat = new Material(name, rgba[0], rgba[1], rgba[2], rgba[3], amb, dif, spc, emi, power);
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }
            else
            {
                mat = new Material(name, rgba[0], rgba[1], rgba[2], rgba[3], amb, dif, spc, emi, power);
            }
            // The vertex-colour flag is set after construction on every branch, including the
            // textureless fallback.
            mat.vertexColor = vertexColor;
            return mat;
        }

        /// <summary>
        /// Takes the text between the first occurrence of index and the next endChar, and parses it
        /// as one float. dif(0.800), with index dif( and endChar ), gives 0.8.
        /// </summary>
        private static float ParseMatValue(string line, string index, char endChar)
        {
            int pos = line.IndexOf(index) + index.Length;
            int posEnd = line.IndexOf(endChar, pos);
            return float.Parse(line.Substring(pos, posEnd - pos));
        }

        /// <summary>
        /// Works like ParseMatValue but splits the text on single spaces into several floats, so
        /// col(1.000 0.500 0.000 1.000) gives {1, 0.5, 0, 1}. The values must be separated by
        /// exactly one space, because an empty token would fail float.Parse.
        /// </summary>
        private static float[] ParseMatValues(string line, string index, char endChar)
        {
            int pos = line.IndexOf(index) + index.Length;
            int posEnd = line.IndexOf(endChar, pos);
            string[] tmp = line.Substring(pos, posEnd - pos).Split(' ');
            float[] f = new float[tmp.Length];
            for (int i = 0; i < tmp.Length; i++)
                f[i] = float.Parse(tmp[i]);
            return f;
        }

        /// <summary>
        /// Mqoファイルを読み込むときにオブジェクトリーダをパースするメソッド
        /// </summary>
        private static MeshModel ReadMQObjectFromFile(StreamReader sr, string objName,
            ShadingModel shadingModel, Material[] material, float scale, ref long vectorEnd)
        {
            // Reads one Object block, starting on the line after its header, until the brace count
            // drops to zero. The returned model has a fresh Mesh, lighting on and depth -1; the -1
            // tells the caller that no depth line was present.
            MeshModel m = new MeshModel();
            m.mesh = new Mesh();
            m.Name = objName;
            m.Lighting = true;
            m.mesh.ShadingModel = shadingModel;
            m.depth = -1;
            string line;
            string[] values;
            // bracket starts at 1 for the header's opening brace. A line of an unknown nested
            // block raises it when it contains { and lowers it when it contains }. The loop ends
            // when the object's own closing brace brings the count to 0.
            int bracket = 1;
            MQOMirrorType mirror = MQOMirrorType.None;
            Axis mirrorAxis = Axis.X;
            float mirrorDistance = -1.0f;

            // One line is read before the loop and the next at its bottom. Any branch that
            // consumes extra lines must therefore leave the reader just after its own block.
            line = sr.ReadLine().Trim();
            values = line.Split(' ');
            while (bracket > 0)
            {
                // A blank line matches nothing but still counts as read, since the next line is
                // fetched at the bottom of the loop.
                if (line != String.Empty)
                {
                    // Only the value 0 hides the object. Any other number, or a value that fails
                    // to parse, leaves Visible as it was.
                    if (values[0] == MQObjChunkVisible)
                    {
                        int num;
                        bool ret = int.TryParse(values[1], out num);
                        if (ret)
                        {
                            if (num == 0)
                                m.Visible = false;
                        }
                    }
                    else if (values[0] == MQObjChunkFacet)
                    {
                        // A facet value that fails to parse leaves the mesh's smoothing angle
                        // unchanged.
                        float facet = 0f;
                        bool ret = Single.TryParse(values[1], out facet);
                        if (ret)
                            m.mesh.SmoothingAngle = facet;
                    }
                    else if (values[0] == MQObjChunkShading)
                    {
                        // Unlike the other flags, a bad shading value stops the load. Only 0
                        // (flat) and 1 (smooth) are accepted.
                        int num = 0;
                        bool ret = Int32.TryParse(values[1], out num);
                        if (ret == false)
                            throw new Exception(MQObjChunkShading + values[1] + " : 値が不正です。");
                        if (num == 0)
                            m.mesh.ShadingModel = ShadingModel.Flat;
                        else if (num == 1)
                            m.mesh.ShadingModel = ShadingModel.Smooth;
                        else
                            throw new Exception(MQObjChunkShading + values[1] + " : 値が不正です。");
                    }
                    else if (values[0] == MQObjChunkMirror)
                    {
                        int num = 0;
                        bool ret = int.TryParse(values[1], out num);
                        if (ret)
                            mirror = (MQOMirrorType)num;
                    }
                    else if (values[0] == MQObjChunkMirrorAxis)
                    {
                        // The number is cast straight to Axis, so the file's axis numbering must
                        // match the order of the enum.
                        int num = 0;
                        bool ret = int.TryParse(values[1], out num);
                        if (ret)
                            mirrorAxis = (Axis)num;
                    }
                    else if (values[0] == MQObjChunkMirrorDistance)
                    {
                        // Without a mirror_dis line, -1 is passed to Mesh.Mirror as the distance.
                        float num = 0;
                        bool ret = float.TryParse(values[1], out num);
                        if (ret)
                            mirrorDistance = num;
                    }
                    else if (values[0] == MQObjChunkScale)
                    {
                        // The scale line uses float.Parse, so a missing or malformed component
                        // throws, instead of falling back to zeros as rotation and translation do.
                        m.Position.Scale = new float[] { float.Parse(values[1]), float.Parse(values[2]), float.Parse(values[3]) };
                    }
                    else if (values[0] == MQObjChunkRotation)
                    {
                        // If any of the three angles fails to parse, all three become zero. The
                        // angles feed two rotations. GetRotationHPB builds the world rotation. The
                        // local rotation is a product built from the negated angles: B about Z
                        // first, then P about X, then H about Y.
                        float[] HPB;
                        float H, P, B;
                        bool ret = float.TryParse(values[1], out H);
                        ret &= float.TryParse(values[2], out P);
                        ret &= float.TryParse(values[3], out B);
                        if (ret)
                            HPB = new float[] { H, P, B };
                        else
                            HPB = new float[3];
                        m.Position.MultRotationOnWorld(Matrix.GetRotationHPB(HPB[0], HPB[1], HPB[2]),false);
                        float[] rotMat = Matrix.GetRotation(-HPB[2], 0, 0, 1);
                        Matrix.Multiply(rotMat, Matrix.GetRotation(-HPB[1], 1, 0, 0));
                        Matrix.Multiply(rotMat, Matrix.GetRotation(-HPB[0], 0, 1, 0));
                        m.Position.MultRotationOnLocal(rotMat, false);
                    }
                    else if (values[0] == MQObjChunkTranslation)
                    {
                        float[] temp;
                        float X, Y, Z;
                        bool ret = float.TryParse(values[1], out X);
                        ret &= float.TryParse(values[2], out Y);
                        ret &= float.TryParse(values[3], out Z);
                        if (ret)
                            temp = new float[] { X, Y, Z };
                        else
                            temp = new float[3];
                        // The translation goes in twice: negated as the local position and
                        // unchanged as the world position. For translation 10 0 0, the local
                        // position is (-10, 0, 0) and the world position is (10, 0, 0).
                        // LoadMqoOnConstruction later bakes the local part into the vertices.
                        m.Position.PositionLocal = new float[] { -temp[0], -temp[1], -temp[2] };
                        m.Position.PositionWorld = new float[] { temp[0], temp[1], temp[2] };
                    }
                    else if (values[0] == MQObjChunkDepth)
                    {
                        // One is added so that a file depth of 0 becomes 1 and stays distinct from
                        // the -1 that marks an object without a depth line.
                        int num = 0;
                        bool ret = int.TryParse(values[1], out num);
                        if (ret)
                            m.depth = num + 1;
                    }
                    else if (values[0] == MQObjChunkVertex)
                    {
                        // Exactly vertexNum lines are read, each holding x, y and z. A line whose
                        // three values do not all parse is skipped without adding a vertex. The
                        // line after the count lines is the closing brace and is read over.
                        int vertexNum = 0;
                        bool ret = Int32.TryParse(values[1], out vertexNum);
                        if (ret)
                        {
                            for (int i = 0; i < vertexNum; i++)
                            {
                                line = sr.ReadLine().Trim();
                                values = line.Split(' ');
                                float x, y, z;
                                ret = Single.TryParse(values[0], out x);
                                ret &= Single.TryParse(values[1], out y);
                                ret &= Single.TryParse(values[2], out z);
                                if (ret)
                                {
                                    m.mesh.Vertexes.Add(new float[] { x, y, z });
                                }
                            }
                        }
                        sr.ReadLine();   // '}'の分スキップ
                    }
                    else if (values[0] == MQObjChunkFace)
                    {	// Primitives
                        // Materials are renumbered per object. The first time a file material
                        // index shows up, that material is appended to the mesh's own list, and
                        // every face gets the mesh-local index. Faces using M(3), then M(1), then
                        // M(3) give Materials = [mat 3, mat 1] and face indexes 0, 1, 0.
                        int primitiveNum = 0;
                        bool ret = Int32.TryParse(values[1], out primitiveNum);
                        if (ret)
                        {
                            bool[] usedMaterials = new bool[material.Length];
                            int[] newMaterialIndexes = new int[material.Length];
                            int materialNumber = 0;
                            for (int i = 0; i < primitiveNum; i++)
                            {
                                line = sr.ReadLine().Trim();
                                Primitive primitive = ParsePrimitiveLine(line, material,
                                    out materialNumber);
                                // An index outside the material array stops the load. A face
                                // without an M entry already carries the last index, which the
                                // caller fills with the white default material.
                                if (materialNumber < 0 || materialNumber >= material.Length)
                                    throw new FileLoadException(objName
                                        + " : Face material index is invalid.");
                                if (usedMaterials[materialNumber] == false)
                                {
                                    usedMaterials[materialNumber] = true;
                                    newMaterialIndexes[materialNumber] = m.mesh.Materials.Count;
                                    m.mesh.Materials.Add(material[materialNumber]);
                                }
                                primitive.material = newMaterialIndexes[materialNumber];
                                m.mesh.Primitives.Add(primitive);
                            }
                        }
                        line = sr.ReadLine();	// Skip '}'
                    }
                    else if (values[0] == MQObjChunkVector)
                    {	// Vertex array
                        // The Vector chunk holds vertexNum vertices as three 4-byte floats each,
                        // so 100 vertices need 1200 bytes. A count that does not parse, is
                        // negative, or needs more bytes than the whole stream holds is rejected
                        // before the buffer is allocated.
                        int vertexNum;
                        bool ret = Int32.TryParse(values[1], out vertexNum);
                        if (ret == false || vertexNum < 0
                            || (long)vertexNum * sizeof(float) * 3 > sr.BaseStream.Length)
                            throw new FileLoadException(objName
                                + " : Vector chunk number of vertexes is invalid.");
                        int bytes = vertexNum * sizeof(float) * 3;
                        byte[] data = new byte[bytes];
                        // BaseStream.Position lies past the bytes the reader has buffered, so it
                        // is not where the header line ended. The search below therefore starts
                        // from a point before it.
                        long pos = sr.BaseStream.Position;
                        // Dropping the reader's buffer makes its next ReadLine read from wherever
                        // the stream is positioned, and the seeks below rely on this.
                        sr.DiscardBufferedData();
                        // The binary Vector payload is located by rewinding up to 1024 bytes
                        // before the reader's stream position, because StreamReader reads ahead in
                        // 1024-byte blocks and BaseStream.Position is past the text already
                        // consumed. It starts no earlier than the end of the payload already read
                        // (byte 0 at first), so an earlier chunk's identical header line is not
                        // found again.
                        long vectorPos = Math.Max(vectorEnd, pos - 1024);
                        // Search "Vector"
                        sr.BaseStream.Seek(vectorPos, SeekOrigin.Begin);
                        byte[] binData = new byte[1024];
                        // Read may return fewer than 1024 bytes near the end of the stream; the
                        // unused part of binData then stays zero.
                        sr.BaseStream.Read(binData, 0, 1024);
                        Encoding enc = Encoding.Default;
                        // The pattern is the trimmed header line encoded with Encoding.Default,
                        // the same encoding used to decode the file. Leading tabs in the file are
                        // therefore simply not part of the match.
                        byte[] vectorLine = enc.GetBytes(line);
                        int searchIndex = 0;
                        int indexAfterVectorLine = -1;
                        // The loop compares bytes one by one against the pattern and resets the
                        // count on a mismatch. After a full match it scans on to the next line
                        // feed. indexAfterVectorLine then becomes the offset of the byte after
                        // that line feed, which is the first payload byte. If the window ends
                        // first, the loop ends with no offset found.
                        for (int i = 0; i < binData.Length; i++)
                        {
                            if (binData[i] == vectorLine[searchIndex])
                            {
                                searchIndex++;
                                if (searchIndex == vectorLine.Length)
                                {
                                    // Find "vector {" line
                                    byte lineFeed = 0x0a;
                                    bool find = false;
                                    i++;
                                    while (i < binData.Length && !find)
                                    {
                                        find = binData[i++] == lineFeed;
                                        if (find)
                                            indexAfterVectorLine = i;
                                    }
                                    if (find)
                                        break;
                                    else
                                        continue;
                                }
                            }
                            else
                            {
                                searchIndex = 0;
                            }
                        }
                        // Improved binary load code
                        if (indexAfterVectorLine < 0)
                        {
                            indexAfterVectorLine = 0;
                            byte lineFeed = 0x0a;  // 改行コード
                            while (binData[indexAfterVectorLine++] != lineFeed) ;
                        }

                        // The offset becomes an absolute position. With vectorPos 2048 and the
                        // line feed at offset 30, indexAfterVectorLine is 31 and the payload
                        // starts at 2079. For 100 vertices it ends at 3279, which becomes
                        // vectorEnd.
                        vectorPos += indexAfterVectorLine;
                        sr.BaseStream.Seek(vectorPos, SeekOrigin.Begin);
                        int read = sr.BaseStream.Read(data, 0, bytes);
                        vectorEnd = vectorPos + read;
                        // The stream is placed right after the binary data and the buffer is
                        // dropped again, so the next ReadLine continues with the text that follows
                        // the payload.
                        sr.BaseStream.Seek(vectorEnd, SeekOrigin.Begin);
                        sr.DiscardBufferedData();
                        // vectorEnd is already updated when a short read throws, but the exception
                        // ends the whole load.
                        if (read < bytes)
                            throw new FileLoadException(objName + " : Can not read Vector chunk.");

                        MemoryStream ms = new MemoryStream(data);
                        // BinaryReader.ReadSingle reads little-endian floats, three per vertex in
                        // x, y, z order.
                        BinaryReader br = new BinaryReader(ms);

                        // Where the vertices go depends on the mesh's current VertexDataSource. In
                        // VertexList mode they are appended to Vertexes. In any other mode, a new
                        // VertexArray of vertexNum rows replaces the mesh's array.
                        if (m.mesh.VertexDataSource == Mesh.VertexDataMode.VertexList)
                        {
                            // Mode VertexList
                            List<float[]> list = m.mesh.Vertexes;
                            for (int i = 0; i < vertexNum; i++)
                            {
                                float[] f = new float[] { br.ReadSingle(), br.ReadSingle(), br.ReadSingle() };
                                list.Add(f);
                            }
                        }
                        else
                        {
                            // Create vertex array
                            var va = new VertexArray();
                            float[,] array = new float[vertexNum, 3];
                            for (int i = 0; i < vertexNum; i++)
                            {
                                array[i, 0] = br.ReadSingle();
                                array[i, 1] = br.ReadSingle();
                                array[i, 2] = br.ReadSingle();
                            }
                            va.Data = array;
                            m.mesh.VertexArray = va;
                        }
                    }
                    else if (line.IndexOf('{') >= 0)
                    {
                        bracket++;
                    }
                    else if (line.IndexOf('}') != -1)
                    {
                        bracket--;
                        if (bracket == 0)
                        {
                            break;
                        }
                    }
                }
                line = sr.ReadLine().Trim();
                values = line.Split(' ');
            }
            // Mirroring runs once, after the whole block has been read, so it sees every vertex
            // and face of the object. Connect passes true and Separate passes false.
            if (mirror != MQOMirrorType.None)
            {
                m.mesh.Mirror(mirrorAxis, mirror == MQOMirrorType.Connect, mirrorDistance);
            }
            return m;
        }

        /// <summary>
        /// Parses one face line such as 3 V(0 1 2) M(1) UV(...) COL(...). Splitting on spaces and
        /// on both parentheses yields empty tokens, which match no keyword and are passed over.
        /// </summary>
        static private Primitive ParsePrimitiveLine(string buff, Material[] matList,
            out int materialNumber)
        {
            // The default is the last material slot, which the loader fills with the white default
            // material.
            materialNumber = matList.Length - 1;
            Primitive pol = new Primitive();

            string[] strValue = buff.Split(new char[] { ' ', '(', ')' });
            int i = 0;
            // The leading number is the vertex count, and it sets how many values V, UV and COL
            // each read.
            int vertexNum = int.Parse(strValue[0]);
            for (i = 0; i < strValue.Length; i++)
            {
                if (strValue[i] == "V")
                {   // Read vertex index array
                    i++;
                    pol.vertexIndex = new int[vertexNum];
                    int ii = 0;
                    // Indexes are stored in reverse order, so 3 V(0 1 2) gives vertexIndex {2, 1,
                    // 0}; WriteFaces reverses them again on save. After the loop, i is moved to
                    // the last value, so the for loop's own increment steps past it.
                    for (int j = vertexNum - 1; j >= 0; j--)
                    {
                        pol.vertexIndex[ii++] = int.Parse(strValue[i + j]);
                    }
                    i += vertexNum - 1;
                }
                else if (strValue[i] == "M")
                {
                    i++;
                    materialNumber = int.Parse(strValue[i]);
                }
                else if (strValue[i] == "UV")
                {	// Read uv-array
                    i++;
                    // UV pairs are reversed as pairs, matching the vertex order, and v is flipped
                    // to 1 - v. For three vertices, UV(0 0 1 0 1 1) gives uv[0] = (1, 0), uv[1] =
                    // (1, 1) and uv[2] = (0, 1).
                    pol.uv = new float[vertexNum][];
                    int uvValueNum = vertexNum * 2;
                    int ii = 0;
                    for (int j = uvValueNum - 1; j >= 0; j -= 2)
                    {
                        pol.uv[ii++] = new float[] { float.Parse(strValue[i + j - 1]),
							1.0f - float.Parse(strValue[i + j]) };
                    }
                    i += uvValueNum - 1;
                }
                else if (strValue[i] == "COL")
                {
                    i++;
                    pol.vertexColor = new float[vertexNum][];
                    int ii = 0;
                    for (int j = vertexNum - 1; j >= 0; j--)
                    {
                        pol.vertexColor[ii] = new float[4];
                        // Each colour is a packed unsigned integer with red in the lowest byte and
                        // alpha in the highest, and every channel is divided by 255. 0xFF0000FF
                        // gives red 1, green 0, blue 0 and alpha 1. Colours are reversed like the
                        // vertex indexes.
                        uint color = uint.Parse(strValue[i + j]);
                        pol.vertexColor[ii][0] = (float)(color & 0xFF) / 255.0f;
                        pol.vertexColor[ii][1] = (float)((color & 0xFF00) >> 8) / 255.0f;
                        pol.vertexColor[ii][2] = (float)((color & 0xFF0000) >> 16) / 255.0f;
                        pol.vertexColor[ii][3] = (float)((color & 0xFF000000) >> 24) / 255.0f;
                        ii++;
                    }
                    i += vertexNum - 1;
                }

            }
            // This is still the file-wide index; ReadMQObjectFromFile replaces it with the
            // mesh-local one.
            pol.material = materialNumber;
            return pol;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeshModel"/> class.
        /// </summary>
        /// <param name="mqoFilePath">mqoファイルのパスを指定します。</param>
        /// <exception cref="ArgumentNullException"><paramref name="mqoFilePath"/><code>== null</code></exception>
        /// <param name="scale">メッシュを生成する際に、メッシュをスケーリングする比率を指定します。</param>
        /// <param name="displayListEnabled">ディスプレイリストを使用して描画するかどうかを指定します。</param>
        /// <param name="position">メッシュの座標を指定します。</param>
        public MeshModel(string mqoFilePath, string name, float scale, bool displayListEnabled, MQOLoadingParams options, float[] position)
            : this(mqoFilePath, name, scale, displayListEnabled, options)
        {
            // Runs after the full load. FinalizeLoading leaves the world position alone, so this
            // value replaces the root's world position.
            Position.PositionWorld = position;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeshModel"/> class.
        /// </summary>
        /// <param name="mqoFilePath">mqoファイルのパスを指定します。</param>
        /// <exception cref="ArgumentNullException"><paramref name="mqoFilePath"/><code>== null</code></exception>
        /// <param name="scale">メッシュを生成する際に、メッシュをスケーリングする比率を指定します。</param>
        /// <param name="displayListEnabled">ディスプレイリストを使用して描画するかどうかを指定します。</param>
        /// <param name="position">メッシュの座標を指定します。</param>
        public MeshModel(string mqoFilePath, string name, float scale, bool displayListEnabled, MQOLoadingParams options, Position position)
            : this(mqoFilePath, name, scale, displayListEnabled, options)
        {
            // The loader's Position object for the root is replaced by the given one, so its world
            // position, rotation and scale all come from the caller.
            Position = position;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeshModel"/> class.
        /// </summary>
        /// <param name="mesh"><see cref="Mesh"/>のインスタンスが格納されます。</param>
        /// <param name="name">このモデルの名前を設定します。モデルは名前から検索可能になります。</param>
        /// <param name="displayListEnabled">ディスプレイリストを使用して描画するかどうかを指定します。</param>
        public MeshModel(Mesh mesh, string name, ShadingModel shadingModel, bool visible, bool displayListEnabled)
        {
            // The mesh is used at once, so a null mesh throws a NullReferenceException when its
            // ShadingModel is set.
            this.mesh = mesh;
            Name = name;
            this.mesh.ShadingModel = shadingModel;
            this.Visible = visible;
            this.DisplayListEnabled = displayListEnabled;
            this.Lighting = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeshModel"/> class.
        /// </summary>
        /// <param name="mesh"><see cref="Mesh"/>のインスタンスが格納されます。</param>
        /// <param name="name">このモデルの名前を設定します。モデルは名前から検索可能になります。</param>
        /// <param name="displayListEnabled">ディスプレイリストを使用して描画するかどうかを指定します。</param>
        /// <param name="position">メッシュの座標を指定します。</param>
        public MeshModel(Mesh mesh, string name, ShadingModel shadingModel, bool visible, bool displayListEnabled, float[] position)
            : this(mesh, name, shadingModel, visible, displayListEnabled)
        {
            // The position is applied after the chained constructor has set the name, shading,
            // visibility and display-list flag.
            Position.PositionWorld = position;
            this.Lighting = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MeshModel"/> class.
        /// </summary>
        /// <param name="mesh"><see cref="Mesh"/>のインスタンスが格納されます。</param>
        /// <param name="name">このモデルの名前を設定します。モデルは名前から検索可能になります。</param>
        /// <param name="displayListEnabled">ディスプレイリストを使用して描画するかどうかを指定します。</param>
        /// <param name="position">メッシュの座標を指定します。</param>
        public MeshModel(Mesh mesh, string name, ShadingModel shadingModel, bool visible, bool displayListEnabled, Position position)
            : this(mesh, name, shadingModel, visible, displayListEnabled)
        {
            // The given Position object replaces the default one.
            Position = position;
            this.Lighting = true;
        }
        #endregion // Constructors

        /// <inheritdoc />
        public override void Draw(IRenderingParams renderingParams)
        {
            // A model with no mesh draws nothing here.
            if (this.mesh == null)
            {
                return;
            }

            // pass to mesh
            this.mesh.Draw(renderingParams);
        }

        /// <inheritdoc />
        public override void GenList(IRenderingParams renderingParams, ListMode listMode)
        {
            // Textures go to GL first: inside a list their upload would only be recorded.
            if (this.mesh != null)
                foreach (Material material in this.mesh.Materials)
                    if (material.texture != null)
                        material.texture.Bind();
            base.GenList(renderingParams, listMode);
        }

        /// <inheritdoc />
        public override void CallList()
        {
            if (this.mesh != null)
            {
                // For the two array modes, the client state and the vertex pointer or buffer are
                // set up before base.CallList replays the list, and undone after it. The list
                // therefore runs with this mesh's vertex data in place, and later drawing does not
                // inherit that data.
                switch (this.mesh.VertexDataSource)
                {
                    case Mesh.VertexDataMode.VertexPointer:
                        this.mesh.VertexArray.EnableClientState();
                        this.mesh.VertexArray.SetPointer();
                        base.CallList();
                        this.mesh.VertexArray.DisableClientState();
                        break;

                    case Mesh.VertexDataMode.VertexBuffer:
                        this.mesh.VertexArray.EnableClientState();
                        this.mesh.VertexArray.SetBuffer();
                        base.CallList();
                        // ArrayBuffer is unbound (set to 0) after the list because, while a buffer
                        // is bound, client-array pointers are read as offsets into that buffer.
                        GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
                        this.mesh.VertexArray.DisableClientState();
                        break;

                    default:
                    // Unknown modes are handled like VertexList, calling the list with no array
                    // setup. A model with no mesh calls no list at all.
                    case Mesh.VertexDataMode.VertexList:
                        base.CallList();
                        break;
                }
            }
        }

        /// <inheritdoc />
        public override void Draw2D(IRenderingParams renderingParams)
        {
        }

        #region // Utility Methods

        /// <summary>
        /// このメッシュと子要素の頂点をスケーリングします。
        /// </summary>
        /// <param name="scale_x">スケール(x)</param>
        /// <param name="scale_y">スケール(y)</param>
        /// <param name="scale_z">スケール(z)</param>
        public void ScaleVertexesWithChildren(float scale_x, float scale_y, float scale_z)
        {
            // local
            if (mesh != null)
                mesh.ScaleVertexes(scale_x, scale_y, scale_z);

            // child
            MeshModel child;
            // Recursion only follows MeshModel children; a child of any other model type is
            // skipped together with its whole subtree. Every ...WithChildren method below uses the
            // same pattern.
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] is MeshModel)
                {
                    child = (MeshModel)Children[i];
                    child.ScaleVertexesWithChildren(scale_x, scale_y, scale_z);
                }
            }
        }

        /// <summary>
        /// このメッシュと子要素のワイヤフレームの描画設定を行います。
        /// </summary>
        /// <param name="showWireFrame">ワイヤーフレームの表示有無を設定出来ます。</param>
        /// <param name="lineWidth">ワイヤーフレームの線の太さを指定出来ます。</param>
        /// <param name="useFaceMaterials">ワイヤーフレームの色を面のマテリアルを参照して指定するかを設定出来ます。</param>
        /// <param name="lighting">表示するときに陰影処理を行うかどうかを設定できまs。</param>
        /// <param name="hiddenByFaces">面に隠れて線を表示するかどうかを指定出来ます。</param>
        public void SetShowWireFrameWithChildren(bool showWireFrame, float lineWidth, bool useFaceMaterials, bool lighting, bool hiddenByFaces)
        {
            // self
            if (mesh != null)
            {
                // hiddenByFaces is the same mesh field that SetShowFaceWithChildren and
                // SetShowVertexPointsWithChildren set. Whichever of the three runs last decides it
                // for wireframe, faces and points alike.
                mesh.showWireFrame = showWireFrame;
                mesh.wireframeUseFaceMaterial = useFaceMaterials;
                mesh.wireframeLighting = lighting;
                mesh.wireframeLineWidth = lineWidth;
                mesh.hiddenByFaces = hiddenByFaces;
            }

            // child 
            MeshModel child;
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] is MeshModel)
                {
                    child = (MeshModel)Children[i];
                    child.SetShowWireFrameWithChildren(showWireFrame, lineWidth, useFaceMaterials, lighting, hiddenByFaces);
                }
            }
        }

        /// <summary>
        /// このメッシュと子要素のワイヤーフレームの表示有無を設定します。
        /// </summary>
        /// <param name="showWireFrame">ワイヤーフレームの表示有無を設定出来ます。</param>
        public void SetShowWireFrameWithChildren(bool showWireFrame)
        {
            // self
            if (mesh != null)
            {
                // This overload changes only the on/off flag. The line width, colour source,
                // lighting and hiddenByFaces set earlier are kept.
                mesh.showWireFrame = showWireFrame;
            }

            // child 
            MeshModel child;
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] is MeshModel)
                {
                    child = (MeshModel)Children[i];
                    child.SetShowWireFrameWithChildren(showWireFrame);
                }
            }
        }

        /// <summary>
        /// このメッシュと子要素の面の表示設定を行います。
        /// </summary>
        /// <param name="showFace">面の表示有無を設定出来ます。</param>
        /// <param name="shadingModel">表示方法(shading)を指定出来ます。</param>
        public void SetShowFaceWithChildren(bool showFace, ShadingModel shadingModel, bool hiddenByFaces)
        {
            // self
            if (mesh != null)
            {
                // Besides showing or hiding faces, this sets the shading model and the shared
                // hiddenByFaces field on every mesh in the tree.
                mesh.showFaces = showFace;
                mesh.ShadingModel = shadingModel;
                mesh.hiddenByFaces = hiddenByFaces;
            }

            // child
            MeshModel child;
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] is MeshModel)
                {
                    child = (MeshModel)Children[i];
                    child.SetShowFaceWithChildren(showFace, shadingModel, hiddenByFaces);
                }
            }
        }

        /// <summary>
        /// このメッシュと子要素の面の表示設定を行います。
        /// </summary>
        /// <param name="showFace">面の表示有無を設定出来ます。</param>
        public void SetShowFaceWithChildren(bool showFace)
        {
            // self
            if (mesh != null)
            {
                // Only the face flag changes; shading and hiddenByFaces keep their values.
                mesh.showFaces = showFace;
            }

            //child
            MeshModel child;
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] is MeshModel)
                {
                    child = (MeshModel)Children[i];
                    child.SetShowFaceWithChildren(showFace);
                }
            }
        }

        /// <summary>
        /// 表示方法(shading)を指定します
        /// </summary>
        /// <param name="shadingModel">表示方法(shading)を指定出来ます。</param>
        public void SetShadingModelWithChildren(ShadingModel shadingModel)
        {
            // self
            if (mesh != null)
            {
                // A node without a mesh is passed over, but its MeshModel children still get the
                // shading model.
                mesh.ShadingModel = shadingModel;
            }

            // child
            MeshModel child;
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] is MeshModel)
                {
                    child = (MeshModel)Children[i];
                    child.SetShadingModelWithChildren(shadingModel);
                }
            }
        }

        /// <summary>
        /// このメッシュと子要素の頂点法線の描画設定を行います。
        /// </summary>
        /// <param name="showNormals">頂点法線の表示有無を指定出来ます。</param>
        /// <param name="width">頂点法線の線の太さを指定出来ます。</param>
        /// <param name="length">頂点法線の長さを指定出来ます。</param>
        public void SetShowVertexNormalsWithChildren(bool showNormals, float width, float length)
        {
            // self
            if (mesh != null)
            {
                // Width and length are stored on each mesh, so a later call of the one-argument
                // overload keeps them.
                mesh.showVertexNormals = showNormals;
                mesh.vertexNormalLength = length;
                mesh.vertexNormalWidth = width;
            }

            // child
            MeshModel child;
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] is MeshModel)
                {
                    child = (MeshModel)Children[i];
                    child.SetShowVertexNormalsWithChildren(showNormals, width, length);
                }
            }
        }

        /// <summary>
        /// このメッシュと子要素の頂点法線の描画設定を行います。
        /// </summary>
        /// <param name="showNormals">頂点法線の表示有無を指定出来ます。</param>
        public void SetShowVertexNormalsWithChildren(bool showNormals)
        {
            // self
            if (mesh != null)
            {
                mesh.showVertexNormals = showNormals;
            }

            // child
            MeshModel child;
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] is MeshModel)
                {
                    child = (MeshModel)Children[i];
                    child.SetShowVertexNormalsWithChildren(showNormals);
                }
            }
        }

        /// <summary>
        /// このメッシュと子要素の面法線の描画設定を行います。
        /// </summary>
        /// <param name="showNormals">面法線の表示有無を指定出来ます。</param>
        public void SetShowFaceNormalsWithChildren(bool showNormals)
        {
            // self
            if (mesh != null)
            {
                // Only the flag changes; face normal width and length keep their earlier values.
                mesh.showFaceNormals = showNormals;
            }

            // child
            MeshModel child;
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] is MeshModel)
                {
                    child = (MeshModel)Children[i];
                    child.SetShowFaceNormalsWithChildren(showNormals);
                }
            }
        }

        /// <summary>
        /// このメッシュと子要素の面法線の描画設定を行います。
        /// </summary>
        /// <param name="showNormals">面法線の表示有無を指定出来ます。</param>
        /// <param name="width">面法線の線の太さを指定出来ます。</param>
        /// <param name="length">面法線の長さを指定出来ます。</param>
        public void SetShowFaceNormalsWithChildren(bool showNormals, float width, float length)
        {
            // self
            if (mesh != null)
            {
                // Width and length are stored on every mesh in the tree along with the flag.
                mesh.showFaceNormals = showNormals;
                mesh.faceNormalLength = length;
                mesh.faceNormalWidth = width;
            }

            // child
            MeshModel child;
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] is MeshModel)
                {
                    child = (MeshModel)Children[i];
                    child.SetShowFaceNormalsWithChildren(showNormals, width, length);
                }
            }
        }

        /// <summary>
        /// このメッシュと子要素の頂点の描画設定を行います。
        /// </summary>
        /// <param name="showVertexes">頂点の表示設定を行出来ます。</param>
        /// <param name="pointSize">頂点のポイントの大きさを指定出来ます。</param>
        /// <param name="useFaceMaterials">マテリアルを参照して指定するかを設定出来ます。</param>
        /// <param name="lighting">表示するときに陰影処理を行うかどうかを設定できまs。</param>
        /// <param name="hiddenByFaces">面に隠れて線を表示するかどうかを指定出来ます。</param>
        public void SetShowVertexPointsWithChildren(bool showVertexes, float pointSize, bool useFaceMaterials, bool lighting, bool hiddenByFaces)
        {
            // self
            if (mesh != null)
            {
                // The hiddenByFaces value set here overwrites the value that the wireframe and
                // face setters stored on the same mesh.
                mesh.showVertexPoints = showVertexes;
                mesh.pointSize = pointSize;
                mesh.vertexPointsUseFaceMaterial = useFaceMaterials;
                mesh.vertexPointsLighting = lighting;
                mesh.hiddenByFaces = hiddenByFaces;
            }

            // child 
            MeshModel child;
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] is MeshModel)
                {
                    child = (MeshModel)Children[i];
                    child.SetShowVertexPointsWithChildren(showVertexes, pointSize, useFaceMaterials, lighting, hiddenByFaces);
                }
            }
        }

        /// <summary>
        /// このメッシュと子要素の頂点の描画設定を行います。
        /// </summary>
        /// <param name="showVertexes">頂点の表示設定を行出来ます。</param>
        public void SetShowVertexPointsWithChildren(bool showVertexes)
        {
            // self
            if (mesh != null)
            {
                // Only the flag changes; point size, colour source, lighting and hiddenByFaces
                // keep their values.
                mesh.showVertexPoints = showVertexes;
            }

            // child 
            MeshModel child;
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] is MeshModel)
                {
                    child = (MeshModel)Children[i];
                    child.SetShowVertexPointsWithChildren(showVertexes);
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this sets Visible and DisplayListEnabled on every MeshModel
        /// node, including nodes without a mesh; only the shading model needs a mesh.
        /// </summary>
        public void SetOptionsWithChildren(bool visible, ShadingModel shadingModel, bool displayListEnabled)
        {
            this.Visible = visible;
            this.DisplayListEnabled = displayListEnabled;

            // self
            if (mesh != null)
            {
                mesh.ShadingModel = shadingModel;
            }

            MeshModel child;
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] is MeshModel)
                {
                    child = (MeshModel)Children[i];
                    child.SetOptionsWithChildren(visible, shadingModel, displayListEnabled);
                }
            }
        }

        /// <summary>
        /// MeshModelをMQOファイルとして保存します
        /// </summary>
        /// <param name="models">保存したいモデルのリスト</param>
        /// <param name="fileName">保存したファイル名</param>
        /// <param name="scale">モデルの大きさ</param>
        /// <param name="genTextureImages">テクスチャファイルを生成するか</param>
        static public void SaveAsMQOFile(IList<Model> models, String fileName, float scale, bool genTextureImages)
        {
            StreamWriter sw = null;
            // A relative name is refused before any file is opened.
            if (!System.IO.Path.IsPathRooted(fileName))
            {
                throw new ArgumentException("有効なファイル名ではありません。", "fileName");
            }

            try
            {
                // The file is overwritten, not appended to. It is written with Encoding.Default,
                // the encoding the loader reads with.
                sw = new StreamWriter(fileName, false, Encoding.Default);

                // Header
                sw.WriteLine("Metasequoia Document");
                // The loader checks only the first header line, so the format line and the Scene
                // block are skipped when the file is read back.
                sw.WriteLine("Format Text Ver 1.0");

                sw.WriteLine("");

                // Scene
                sw.WriteLine("Scene {");
                sw.WriteLine("\tpos 0.0000 0.0000 1500.0000");
                sw.WriteLine("\tlookat 0.0000 0.0000 0.0000");
                sw.WriteLine("\thead -0.5236");
                sw.WriteLine("\tpich 0.5236");
                sw.WriteLine("\tortho 0");
                sw.WriteLine("\tzoom2 5.0000");
                sw.WriteLine("\tamb 0.250 0.250 0.250");
                sw.WriteLine("}");

                // Materials
                List<Material> materials = new List<Material>();
                // The shared material list is built in order of first appearance across all given
                // trees, with duplicates dropped by List.Contains. A material's position in this
                // list is the M(...) index that WriteFaces writes. The count is written before
                // WriteMaterials emits the entries.
                for (int i = 0; i < models.Count; i++)
                {
                    if ((models[i] != null) && (models[i] is MeshModel))
                    {
                        List<Material> modelMaterials = ((MeshModel)models[i]).GetAllMaterials();
                        for (int j = 0; j < modelMaterials.Count; j++)
                        {
                            if (!materials.Contains(modelMaterials[j]))
                            {
                                materials.Add(modelMaterials[j]);
                            }
                        }
                    }
                }
                sw.WriteLine("Material " + materials.Count + " {");
                WriteMaterials(sw, materials, fileName, genTextureImages);
                sw.WriteLine("}");

                // Models to array
                List<Model> allModels = new List<Model>();
                for (int i = 0; i < models.Count; i++)
                {
                    // All trees are flattened into one list. The depth bookkeeping below reads
                    // consecutive entries as a walk of the tree, comparing each entry's GetDepth
                    // with the next one's.
                    List<Model> modelsInModelTree = models[i].ToModelList();
                    allModels.AddRange(modelsInModelTree);
                }

                // Fields
                Stack<float[]> matrixStack = new Stack<float[]>();
                matrixStack.Push(Matrix.IdentityF);
                Stack<int> parentIndexStack = new Stack<int>();
                parentIndexStack.Push(0);

                // Objects
                string objName, objNameLower;
                // currentLocalID is the depth value written into the file for each object. It
                // counts only written objects, so carriers do not add a level.
                int depth = 0, depthNext = 0, currentLocalID = 0, sameNameCount;
                for (int i = 0; i < allModels.Count; i++)
                {
                    objName = allModels[i].Name;
                    objNameLower = objName.ToLower();
                    depth = allModels[i].GetDepth();
                    matrixStack.Push((float[])matrixStack.Peek().Clone());

                    // Carrier models, such as the root that a load creates, are not written, but
                    // they still take part in the matrix and depth bookkeeping. Their copied
                    // matrix stays unchanged because WriteMQObject is not called for them.
                    if (allModels[i] != null && (allModels[i] is MeshModel) && allModels[i].Carrier != true)
                    {
                        // If exist same name object, add '_' and number to objName
                        sameNameCount = 0;
                        // Names are compared case-insensitively against every earlier model in the
                        // flat list, carriers included. With Body, body and BODY in that order,
                        // the second becomes body_2 and the third becomes BODY_3.
                        for (int j = 0; j < i; j++)
                        {
                            if (allModels[j].Name.ToLower() == objNameLower)
                            {
                                sameNameCount++;
                            }
                        }
                        if (sameNameCount > 0)
                        {
                            objName = objName + "_" + (sameNameCount + 1);
                        }

                        // Write object to mqo
                        WriteMQObject(sw, allModels[i], scale, materials, objName, matrixStack.Peek(), currentLocalID);
                    }

                    // The last model needs no look-ahead.
                    if (i == allModels.Count - 1) break;

                    depthNext = allModels[i + 1].GetDepth();
                    // Going deeper keeps the current matrix on the stack for the children. The
                    // written depth grows only below a written object: under a carrier root, its
                    // children are written with depth 0 and their children with depth 1.
                    if (depthNext > depth)
                    {
                        if (!allModels[i].Carrier)
                        {
                            currentLocalID++;
                        }
                        parentIndexStack.Push(currentLocalID);
                    }
                    else if (depthNext == depth)
                    {
                        // A sibling follows, so this object's matrix is popped and the sibling
                        // copies its parent's matrix.
                        matrixStack.Pop();
                    }
                    else if (depthNext < depth)
                    {
                        // The extra pop removes this object's own matrix, along with one for each
                        // level it climbs; the parent index stack drops one entry per level.
                        int num = depth - depthNext + 1;
                        for (int j = 0; j < num; j++)
                        {
                            matrixStack.Pop();
                            if (j > 0) parentIndexStack.Pop();
                        }
                        // The written depth returns to the value saved for the level the walk
                        // climbed back to. Going from depth 3 to depth 1 gives num 3, so three
                        // matrices and two parent indexes are popped.
                        currentLocalID = parentIndexStack.Peek();
                    }
                }
            }
            finally{
                // The writer is closed even when writing throws, which leaves a partly written
                // file.
                if (sw != null)
                    sw.Close();
            }
        }

        /// <summary>
        /// このModelをMQOファイルとして保存します
        /// </summary>
        /// <param name="fileName">保存したファイル名</param>
        /// <param name="scale">モデルの大きさ</param>
        /// <param name="genTextureImages">テクスチャファイルを生成するか</param>
        public void SaveAsMQOFile(String fileName, float scale, bool genTextureImages)
        {
            // Calls the static method with this model alone, so the same rooted-path rule applies.
            SaveAsMQOFile(new Model[] { this }, fileName, scale, genTextureImages);
        }

        /// <summary>
        /// Objectを保存するときに、マテリアルを書き出すメソッド
        /// </summary>
        static private void WriteMaterial(StreamWriter sw, Material mat, string materialName, string
            saveFilePath, bool genTexImageFile, Dictionary<Texture2D, string> texturePath)
        {
            // The line uses the keys ParseMaterial looks for, and shininess is divided by 1.28 to
            // undo the load-time factor, so 128 becomes 100. With vertex colours on, vcol(1) goes
            // between the name and col(, which keeps the space that the " col(" search in
            // ParseMaterial needs. Numbers are formatted with the current culture.
            sw.Write("\t{0}{10} col({1} {2} {3} {4}) dif({5}) amb({6}) emi({7}) spc({8}) power({9})",
                "\"" + materialName + "\"",
                mat.Color[0], mat.Color[1], mat.Color[2], mat.Color[3],
                mat.DiffuseRatio, mat.AmbientRatio, mat.EmissionRatio, mat.SpecularRatio,
                mat.shininess / 1.28f, mat.vertexColor ? " vcol(1)" : ""
                );
            if (mat.texture != null)
            {
                // Generate texture image file
                string texPath = null;
                // With image generation on, the texture must have an entry in texturePath; that
                // path goes into tex(...), and the texture is read back into a 32-bit bitmap and
                // saved there as PNG. With it off, the texture's OriginalImageFilePath is written
                // when known; otherwise the line ends with no texture entry.
                if (genTexImageFile)
                {
                    texPath = texturePath[mat.texture];
                    sw.Write(" tex(\"{0}\")\r\n", texPath);
                    // The using block disposes the Bitmap once it has been saved.
                    using (Bitmap image = mat.texture.ToBitmap(OpenTK.Graphics.OpenGL.PixelFormat.Bgra, 4, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
                        image.Save(texPath, System.Drawing.Imaging.ImageFormat.Png);
                }
                else // Use texture file path in original mqo
                {
                    if (mat.texture.OriginalImageFilePath != null)
                    {
                        texPath = mat.texture.OriginalImageFilePath;
                        sw.Write(" tex(\"{0}\")\r\n", texPath);
                    }
                    else
                    {
                        sw.Write("\r\n");
                    }
                }
            }
            else
            {
                sw.Write("\r\n");
            }
        }

        /// <summary>
        /// MQOファイルにMeshModelを書き出すときに使用するメソッド
        /// </summary>
        private static void WriteMQObject(StreamWriter sw, Model model, float scale,
            List<Material> allMaterials, string objName,
            float[] matrix, int depth)
        {
            // Change object info
            Position pos = model.Position;
            // The translation written to the file is the world position plus the local position
            // turned by the world rotation, multiplied by the save scale. The rotation is the HPB
            // angles of the world rotation times the local rotation. The scale is written
            // unchanged.
            float[] objectTrans = Vector.GetAdded(pos.PositionWorld,
                Matrix.GetTransformedCoord(pos.PositionLocal, pos.RotationMatrixWorld));
            Vector.Scale(objectTrans, scale, scale, scale);
            float[] rotMat = Matrix.GetMultiplied(pos.RotationMatrixWorld,
                pos.RotationMatrixLocal);
            float[] rot = Matrix.HPBAngleOfRotation(rotMat);
            float[] scal = pos.Scale;

            // matrix is the top of SaveAsMQOFile's matrix stack and is changed in place: world
            // translation, world rotation, local translation, local rotation, then scale.
            // WriteVertexes uses it, and child objects later start from a copy of it.
            Matrix.Translate(matrix, pos.PositionWorld);
            Matrix.Multiply(matrix, pos.RotationMatrixWorld);
            Matrix.Translate(matrix, pos.PositionLocal);
            Matrix.Multiply(matrix, pos.RotationMatrixLocal);
            Matrix.Scale(matrix, scal);

            // Header
            sw.WriteLine("Object \"" + objName.Replace("\n", null) + "\" {");
            // depth is SaveAsMQOFile's currentLocalID, not the model's own depth in the tree.
            sw.WriteLine("\tdepth " + depth);
            sw.WriteLine("\tscale {0} {1} {2}", scal[0], scal[1], scal[2]);
            sw.WriteLine("\trotation {0} {1} {2}", rot[0], rot[1], rot[2]);
            sw.WriteLine("\ttranslation {0} {1} {2}", objectTrans[0], objectTrans[1], objectTrans[2]);
            // The loader hides only objects written with 0, so any nonzero value reads back as
            // visible.
            sw.WriteLine("\tvisible {0}", model.Visible ? 15 : 0);

            MeshModel mm = null;
            if (model is MeshModel)
            {
                mm = ((MeshModel)model);
                // The shading and facet lines need a mesh. Without one, the vertex and face
                // writers still emit empty blocks, so the object block stays complete.
                if (mm.mesh != null)
                    sw.WriteLine("\tshading {0}", mm.mesh.ShadingModel == ShadingModel.Flat ? 0 : 1);
                if (mm.mesh != null)
                    sw.WriteLine("\tfacet {0}", mm.mesh.SmoothingAngle);
                MeshModel.WriteVertexes(sw, mm.mesh, matrix, scale);
                MeshModel.WriteFaces(sw, mm.mesh, allMaterials);
            }

            sw.WriteLine("}");
        }

        /// <summary>
        /// MQOファイルにMeshModelを書き出すときにデータを書き出すクラス
        /// </summary>
        static private void WriteVertexes(StreamWriter sw, Mesh mesh, float[] matrix, float scale)
        {
            // Vertices are written as a text vertex block taken from mesh.Vertexes. Each vertex is
            // run through the accumulated matrix and then multiplied by the save scale.
            if (mesh == null || mesh.Vertexes.Count == 0)
            {
                sw.WriteLine("\tvertex 0 {");
                sw.WriteLine("\t}");
                return;
            }
            sw.WriteLine("\tvertex " + mesh.Vertexes.Count + " {");
            float[] tmp;
            for (int i = 0; i < mesh.Vertexes.Count; i++)
            {
                tmp = Matrix.GetTransformedCoord(mesh.Vertexes[i], matrix);
                sw.WriteLine("\t\t {0} {1} {2}", tmp[0] * scale, tmp[1] * scale, tmp[2] * scale);
            }
            sw.WriteLine("\t}");
        }

        /// <summary>
        /// MQOファイルにMeshModelを書き出すときにデータを書き出すクラス
        /// </summary>
        static private void WriteFaces(StreamWriter sw, Mesh mesh, List<Material> materials)
        {
            if (mesh == null || mesh.Primitives == null)
            {
                sw.WriteLine("\tface 0 {");
                sw.WriteLine("\t}");
                return;
            }
            sw.WriteLine("\tface " + mesh.Primitives.Count + " {");

            Primitive pol;
            // matConv turns a mesh-local material index into the index in the file-wide list. With
            // materials [A, B, C] and mesh.Materials [C, A], mesh index 0 maps to 2 and index 1
            // maps to 0.
            int[] matConv = new int[mesh.Materials.Count];
            for (int i = 0; i < mesh.Materials.Count; i++)
            {
                matConv[i] = materials.IndexOf(mesh.Materials[i]);
            }
            for (int i = 0; i < mesh.Primitives.Count; i++)
            {
                pol = mesh.Primitives[i];

                // Vertex
                switch (pol.vertexIndex.Length)
                {
                    // Indexes are written in reverse to undo ParsePrimitiveLine, so vertexIndex
                    // {2, 1, 0} is written as V(0 1 2). Faces with more than four vertices are
                    // reversed on a clone, so the stored primitive keeps its order.
                    case 1:
                        sw.Write("\t\t{0} V({1}) M({2})", pol.vertexIndex.Length,
                            pol.vertexIndex[0], matConv[pol.material]);
                        break;
                    case 2:
                        sw.Write("\t\t{0} V({1} {2}) M({3})", pol.vertexIndex.Length,
                            pol.vertexIndex[1], pol.vertexIndex[0], matConv[pol.material]);
                        break;
                    case 3:
                        sw.Write("\t\t{0} V({1} {2} {3}) M({4})", pol.vertexIndex.Length,
                            pol.vertexIndex[2], pol.vertexIndex[1], pol.vertexIndex[0], matConv[pol.material]);
                        break;
                    case 4:
                        sw.Write("\t\t{0} V({1} {2} {3} {4}) M({5})", pol.vertexIndex.Length,
                            pol.vertexIndex[3], pol.vertexIndex[2], pol.vertexIndex[1], pol.vertexIndex[0],
                            matConv[pol.material]);
                        break;
                    default:
                        int[] reversed = (int[])pol.vertexIndex.Clone();
                        Array.Reverse(reversed);
                        sw.Write("\t\t{0} V({1}) M({2})", pol.vertexIndex.Length,
                            string.Join(" ", reversed), matConv[pol.material]);
                        break;
                }

                // uv
                if (pol.uv != null)
                {
                    // UV pairs are written from last to first, with v flipped back to 1 - v, which
                    // undoes the load. uv[2] = (0, 1) is written first, as 0 0.
                    sw.Write(" UV({0} {1}", pol.uv[pol.uv.Length - 1][0], 1.0f - pol.uv[pol.uv.Length - 1][1]);
                    for (int j = pol.uv.Length - 2; j >= 0; j--)
                    {
                        sw.Write(" {0} {1}", pol.uv[j][0], 1.0f - pol.uv[j][1]);
                    }
                    sw.Write(")");
                }

                // vcol
                if (pol.vertexColor != null)
                {
                    // Each channel is multiplied by 255 and cast to uint, which truncates, so 0.5
                    // is written as 127. Red goes in the low byte and alpha in the high byte, so
                    // (1, 0, 0, 1) gives 0xFF0000FF.
                    uint color = 0, r = 0, g = 0, b = 0, a = 0;
                    int last = pol.vertexColor.Length - 1;
                    r = (uint)(pol.vertexColor[last][0] * 255);
                    g = (uint)(pol.vertexColor[last][1] * 255) << 8;
                    b = (uint)(pol.vertexColor[last][2] * 255) << 16;
                    a = (uint)(pol.vertexColor[last][3] * 255) << 24;
                    color = r + g + b + a;
                    sw.Write(" COL(" + color);
                    // Colours are written in reversed order, like the vertices, undoing
                    // ParsePrimitiveLine.
                    for (int j = last - 1; j >= 0; j--)
                    {
                        r = (uint)(pol.vertexColor[j][0] * 255);
                        g = (uint)(pol.vertexColor[j][1] * 255) << 8;
                        b = (uint)(pol.vertexColor[j][2] * 255) << 16;
                        a = (uint)(pol.vertexColor[j][3] * 255) << 24;
                        color = r + g + b + a;
                        sw.Write(" " + color);
                    }
                    sw.Write(")");
                }
                sw.Write("\r\n");
            }
            sw.WriteLine("\t}");
        }

        #endregion

        #region // Properties

        /// <summary>
        /// このModelの階層内に出るMaterialを重複なしで取得します。
        /// </summary>
        public List<Material> GetAllMaterials()
        {
            // The mesh's own materials are added as they are. Each child's materials are then
            // added only when no entry already in the list is the same under ==. The result keeps
            // first-appearance order, which SaveAsMQOFile uses to number materials.
            List<Material> list = new List<Material>();
            if (mesh != null && mesh.Materials != null)
            {
                list.AddRange(mesh.Materials);
            }
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i] is MeshModel)
                {
                    MeshModel childModel = (MeshModel)Children[i];
                    List<Material> childList = childModel.GetAllMaterials();
                    for (int j = 0; j < childList.Count; j++)
                    {
                        bool flag = false;
                        for (int k = 0; k < list.Count; k++)
                        {
                            if (childList[j] == list[k])
                            {
                                flag = true;
                                break;
                            }
                        }
                        if (flag == false)
                        {
                            list.Add(childList[j]);
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// このmeshModelの階層内に出るテクスチャを重複無しで取得します
        /// </summary>
        public List<Texture2D> GetAllTextures()
        {
            // Textures are collected in the order of their materials, skipping materials without a
            // texture and textures already listed.
            List<Material> mats = GetAllMaterials();
            List<Texture2D> texs = new List<Texture2D>();
            foreach (Material mat in mats)
            {
                if (mat.texture != null && !texs.Contains(mat.texture))
                {
                    texs.Add(mat.texture);
                }
            }
            return texs;
        }
        #endregion

        #region // ICloneable メンバ

        public override object Clone()
        {
            // The base clone is taken first, and its mesh is then replaced by this mesh's own
            // Clone. When mesh is null, c.mesh is not assigned here.
            MeshModel c = (MeshModel)base.Clone();
            // meshが読みかけ途中ならnullで返ってくる
            if (mesh != null)
            {
                c.mesh = (Mesh)mesh.Clone();
            }
            return c;
        }

        #endregion

        public override Model Clone(bool cloneChildren)
        {
            // Same as Clone, with base.Clone(cloneChildren) handling the children. Only this
            // node's mesh is cloned here.
            MeshModel c = (MeshModel)base.Clone(cloneChildren);
            if (this.mesh != null)
            {
                c.mesh = (Mesh)this.mesh.Clone();
            }
            return c;
        }
        /// <summary>
        /// Lets the caller choose separately whether children and meshes are copied. With
        /// cloneChildren true, MeshModel children recurse with both flags, and other children use
        /// their own Clone(cloneChildren).
        /// </summary>
        public Model Clone(bool cloneChildren, bool cloneMesh)
        {
            MeshModel c;
            if (cloneChildren)
            {
                // The base clone made with cloneChildren=false has an empty child list, so the
                // children are cloned one by one and added in order.
                c = (MeshModel)base.Clone(false);
                for (int i = 0; i < this.Children.Count; i++)
                {
                    if (this.Children[i] is MeshModel)
                    {
                        c.Children.Add(((MeshModel)this.Children[i]).Clone(cloneChildren, cloneMesh));
                    }
                    else
                    {
                        c.Children.Add(this.Children[i].Clone(cloneChildren));
                    }
                }
            }
            else
            {
                c = (MeshModel)base.Clone(cloneChildren);
            }
            if (cloneMesh)
            {
                if (this.mesh != null)
                {
                    c.mesh = (Mesh)this.mesh.Clone();
                }
            }
            else
            {
                // Without cloneMesh, the clone and the original share one Mesh, so a
                // Set...WithChildren call on either changes the flags seen by both.
                c.mesh = this.mesh;
            }
            return c;
        }
    }
}
