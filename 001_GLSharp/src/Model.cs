/*
 * Abstract base for the nodes of a scene tree drawn with OpenGL through OpenTK. Each model has a
 * Position, an optional display list and a ModelList of children, and adding to that list writes
 * the child's parent link. DrawScene pushes the matrix, applies the model's own position and draws
 * its own geometry, either from a display list compiled on first use or directly. It then draws
 * the children before popping the matrix, so children inherit the parent's transform, and the
 * selection-mode variant also builds the GL name stack from child indices, which GettHitObject
 * walks back down. Tree helpers find models by dotted name path, preorder number or index path,
 * and move or remove subtrees with cycle and depth checks. Window-space helpers unproject screen
 * points into the parent's frame to translate the model, optionally in grid steps, or rotate it
 * about camera axes.
 */
using System;
using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace GLSharp
{
	#region Model

	//すべての表示オブジェクトの基本となるクラス

	/// <summary>
	/// モデルを表すクラスです。
	/// シーンの構成要素となる描画オブジェクトを作成する際は、基本的にこのクラスから派生するように設計してください。
	/// </summary>
	public abstract class Model : ICloneable, IItemCollectionOwner<Model>, IOwnedItem<Model>, ISelectable
	{
		#region DisplayList・子モデルのリストの実装

		/// <summary>
		/// 子モデルのリストです。子モデルは指定したインデックスの添字や、モデルの名前で検索することができます。
		/// </summary>
		protected class ModelList : OwnedItemCollection<Model, Model>
		{
			#region 初期化

			//指定したオーナーのインスタンスを指定して、このクラスのインスタンスを初期化します。
			public ModelList(Model owner) : base(owner)
			{
			}

			//指定したオーナーのインスタンスと、列挙可能なコレクションのインスタンスを指定して、このクラスのインスタンスを初期化します。
			public ModelList(Model owner, IEnumerable<Model> children)
				: base(owner)
			{
				// Each child goes through Add, so it passes the same ownership path (SetItemOwner
				// below) as any later addition.
				foreach (Model child in children)
					Add(child);
			}

			#endregion

			//指定したアイテムを、指定したオーナーに設定します。
			protected override sealed void SetItemOwner(Model item, Model owner)
			{
				// Writes the private field rather than the Parent property, because that
				// property's setter adds the model to a child list again and runs the hierarchy
				// checks.
				item.parent = owner;
			}

			//指定した名前を持つ子モデルの添字を返します。
			public int IndexOf(string name)
			{
				// A linear scan that skips null entries and returns the first match, so with
				// duplicate names only the lowest index is found. It returns -1 when no direct
				// child has the name, and deeper levels are not searched.
				for (int i = 0; i < Count; i++)
					if (this[i] != null && this[i].Name == name)
						return i;

				return -1;
			}

			//指定した名前を持つ子モデルを削除します。
			public void Remove(string name)
			{
				// Removes only the first child with that name; an unknown name leaves the list
				// unchanged and raises no error.
				int i = IndexOf(name);

				if (i != -1)
					RemoveAt(i);
			}

			//指定した名前を持つ子モデルを返します。
			public Model this[string name]
			{
				get
				{
					// Returns null rather than throwing when no direct child has the name, which
					// lets Find and FindChild fall through to a deeper search.
					int index = IndexOf(name);

					if (index == -1)
						return null;

					return this[index];
				}
			}

			//このインスタンスの複製を新しく作成し、それを親モデルに設定します。
			public ModelList Clone(Model parent)
			{
				// Each child is copied through its virtual Clone, which clones that child's own
				// list in turn, so the whole subtree is duplicated into a list owned by the given
				// parent.
				ModelList list = new ModelList(parent);

				for (int i = 0; i < Count; i++)
					list.Add((Model)this[i].Clone());

				return list;
			}

			/// <summary>
			/// 子モデルから、指定した名前を持つモデルを再帰的に検索します。(名前空間を使用した相対パスによる検索もサポートしています。)
			/// この子モデルと、その子モデルの名前がヌル参照か空文字列だった場合はヌル参照が返ってきます。
			/// 第一引数は、"モデル名.モデル名.モデル名"のように、"."でつないだ名前を指定して、親子関係にあるモデルの相対パスを指定することもできます。
			/// </summary>
			/// <param name="name">名前空間を使った階層構造を利用した名前でも可。</param>
			/// <returns>モデルの名前に、指定した名前が見つからなかった場合はヌル参照を返します。</returns>
			public Model Find(string name)
			{
				// First looks for a direct child whose whole name equals the argument, dots
				// included. It then asks each child's FindChild in order, which also resolves
				// dotted paths, and the first subtree that gives a hit wins.
				if (Count == 0)
					return null;

				Model model = this[name];

				if (model != null)
					return model;

				for (int i = 0; i < Count; i++)
				{
					model = this[i].FindChild(name);

					if (model != null)
						break;
				}

				return model;
			}

			//指定した深さ添字列挙からモデルを検索します。
			public Model Find(int[] depthIndexes)
			{
				if (depthIndexes == null)
					throw new ArgumentNullException("depthIndexes");

				// An empty array names no child.
				if (depthIndexes.Length == 0 || depthIndexes[0] >= Count || depthIndexes[0] < 0)
					return null;

				// Example: [2, 0] returns child 2 of this list, then that model's child 0. An
				// index out of range at any level gives null instead of an exception.
				Model child = this[depthIndexes[0]];

				if (child == null)
					return null;

				for (int i = 1; i < depthIndexes.Length; i++)
				{
					if (child == null)
						break;

					if (depthIndexes[i] >= child.Children.Count || depthIndexes[i] < 0)
						return null;

					child = child.Children[depthIndexes[i]];
				}

				return child;
			}

		}

		#endregion

		#region メンバ変数

		/// <summary>
		/// The name used until one is set; FindChild compares path segments against this field.
		/// </summary>
		string name = "Model - No Name";

		/// <summary>
		/// Never null: the Position setter rejects null, and Clone gives each copy its own
		/// Position.
		/// </summary>
		Position position = new Position();
		/// <summary>
		/// Null until GenList first runs. Listed reports whether it exists, and Clone resets it so
		/// that copies compile their own list.
		/// </summary>
		DisplayList displayList;

		bool visible = true;
		bool displayListEnabled = true;
		/// <summary>
		/// Set this to force recompilation; DrawScene and DrawSceneForSelectionMode clear it right
		/// after regenerating the list.
		/// </summary>
		bool renewDisplayListOnNextDrawing = false;

		/// <summary>
		/// Created in the constructor and replaced only by Clone.
		/// </summary>
		ModelList childrenList;
		bool childrenVisible = true;
		Model parent;

		/// <summary>
		/// When true, the model's own geometry is neither drawn nor compiled, and CallList does
		/// nothing. Children are still drawn when ChildrenVisible is true.
		/// </summary>
		bool carrier;
		bool lighting;

		/// <summary>
		/// Distance from the top parent, written by GetDepth and, for descendants, by
		/// CheckChildrensDepth; it is 0 for a model with no parent.
		/// </summary>
		protected int depth;
		bool isDisposed;

		#endregion

		#region イベント

		/// <summary>
		/// 子モデルに適用するメソッドを表します。
		/// </summary>
		public delegate void ApplyToChild<ArgumentType>(Model child, ArgumentType argument);

		//ディスプレイリストが呼び出されたときに発生するイベント
		public event ModelEventHandler DisplayListCalled;

		//モデルが描画された後(描画に失敗した場合にも発生)に発生するイベント
		public event ModelEventHandler ModelDrawn;

		//モデルを描画する直前に発生するイベント
		public event ModelEventHandler PreDrawModel;

		//シーンを描画する直前に発生するイベント
		public event ModelEventHandler PreDrawScene;

		//シーンが描画された後(描画に失敗した場合にも発生)に発生するイベント
		public event ModelEventHandler SceneDrawn;

		//子が描画された後(描画に失敗した場合にも発生)に発生するイベント
		public event ModelEventHandler ChildrenDrawn;

		#endregion

		#region プロパティ

		//このモデルの名前を取得または設定します。
		public virtual string Name
		{
			get { return name; }
			set { name = value; }
		}

		//このモデルの位置を取得または設定します。
		public virtual Position Position
		{
			get { return position; }
			set
			{
				// Rejecting null keeps ApplyPosition, Clone and the window-space helpers from
				// dereferencing a missing Position.
				if (value == null)
					throw new ArgumentNullException("value", "nullを設定することはできません。");

				position = value;
			}
		}

		//このモデルのディスプレイリストが存在しているかどうかを取得します。
		public virtual bool Listed { get { return displayList != null; } }

		//このモデルを表示するかどうかを示す値を取得または設定します。
		public virtual bool Visible { get { return visible; } set { visible = value; } }

		//このモデルに関連付けられたディスプレイリストを取得します。
		public virtual DisplayList DisplayList { get { return displayList; } }

		//描画にディスプレイリストを使用するかどうかを示す値を取得または設定します。
		public virtual bool DisplayListEnabled { get { return displayListEnabled; } set { displayListEnabled = value; } }

		//次回の描画で、ディスプレイリストを再生成するかどうかをを示す値を取得または設定します。
		//falseに設定した場合は、ディスプレイリストが生成済みなら実行時に再生成されません。
		public virtual bool RenewDisplayListOnNextDrawing { get { return renewDisplayListOnNextDrawing; } set { renewDisplayListOnNextDrawing = value; } }

		//このモデルの子モデルのリストをIListインスタンスで取得します。
		public IList<Model> Children { get { return childrenList; } }

		//子モデルを表示するかどうかを示す値取得または設定します。
		public virtual bool ChildrenVisible { get { return childrenVisible; } set { childrenVisible = value; } }

		//このモデルの親インスタンスを取得または設定します。
		//設定した親インスタンスの子リストに、このオブジェクトが追加されます。
		public virtual Model Parent
		{
			get { return parent; }
			set
			{
				// Assigning the current parent again does nothing, so no list is touched.
				if (value == parent)
					return;

				// Null detaches the model from its current parent's list. Any other value adds the
				// model to the new parent's list, whose ownership handling writes the parent
				// field.
				if (value == null)
					parent.Children.Remove(this);

				else
					value.Children.Add(this);

				// Runs after the list change. It throws if the model now appears among its own
				// ancestors or descendants, and otherwise recomputes depth for this model and its
				// subtree.
				CheckStructAndDepth();
			}
		}

		/// <summary>
		/// モデルと、親・子モデルを表示しない運搬用のインスタンスかどうかを示す値を取得または設定します。
		/// </summary>
		public virtual bool Carrier { get { return carrier; } set { carrier = value; } }

		//ライティングするかどうかを示す値を取得または設定します。
		public virtual bool Lighting { get { return lighting; } set { lighting = value; } }

		//このオブジェクトが選択可能かどうかを示す値を取得します。
		public abstract bool Selectable { get; }

		//このオブジェクトの軸に並行な境界ボックスを取得します。空間上にないオブジェクトの場合は、nullを返します。
		//(重要)中継用のnullオブジェクトなど、空間上にないオブジェクトの場合はnullを返してください。
		//親・子モデルを考慮した境界ボックスを取得する場合は、GetAABBEncloseChildrenメソッドを呼び出してください。
		public abstract AABB AABB { get; }

		#endregion

		#region コンストラクタ

		//既定のパラメータでインスタンスを初期化します。
		public Model()
		{
			// The list is owned by this model, so any model added to it gets this model as its
			// parent.
			childrenList = new ModelList(this);
		}

		#endregion

		#region 位置適用メソッド

		//このオブジェクトの位置を適用します。位置適用後はこのオブジェクトの原点がワールド原点になります。
		//このオブジェクトの親ではなく、シーン上の絶対位置をワールド座標に設定します。
		//親モデルからの影響を大きくしたい場合はApplyPositionメソッドのオーバーロードメソッド、ApplyPosition(bool)を使い分けて行ってください。
		public virtual void ApplyPosition()
		{
			//位置の適用
			Position.ApplyPosition();
		}


		//このオブジェクトの位置を適用します。位置適用後はこのオブジェクトの原点がワールド原点になります。
		//引数のfromTopParentをtrueにすると、親の位置の影響を受けるようになります。(位置をトランスフォームが親の影響を受けるようになります。)
		public virtual void ApplyPosition(bool fromTopParent)
		{
			// Multiplies the combined transform of all ancestors onto the current matrix before
			// this model's own Position. This serves callers whose matrix does not already contain
			// the parent chain.
			if (fromTopParent)
				GL.MultMatrix(GetParentTransform());

			Position.ApplyPosition();
		}

		#endregion

		#region Draw, ディスプレイリスト関連

		//シーンの描画処理を行います。
		//Translate ... Rotate ... Scale ... Draw ...
		//の順で処理が行われます。
		//描画をカスタマイズしたいときは、Drawメソッド、またはApplyPositionメソッドをオーバーライドしてください。
		/// <summary>
		/// 指定したレンダリングパラメータを指定して、シーンの描画を行います。
		/// </summary>
		/// <param name="renderingParams"></param>
		public virtual void DrawScene(IRenderingParams renderingParams)
		{
			// Order per model: PreDrawScene, lighting switch, push matrix, own position,
			// PreDrawModel, own geometry, ModelDrawn, children, pop, SceneDrawn.
			OnPreDrawScene();

			// Lighting is set per model, and each child sets it again in its own DrawScene, so a
			// parent's setting does not carry over to its children.
			if (Lighting)
				GL.Enable(EnableCap.Lighting);

			else
				GL.Disable(EnableCap.Lighting);

			// The push stays open while the children draw, so each child's ApplyPosition builds on
			// this model's transform. The pop after the children restores the caller's matrix.
			GL.PushMatrix();
			ApplyPosition(); //座標変換を適用して

			OnPreDrawModel();

			if (Visible && !carrier)
			{
				if (DisplayListEnabled)
				{
					// CompileAndExecute records and draws in one pass, so the first draw, or a
					// requested renewal, still shows the geometry in the same frame. Later frames
					// replay the list through CallList.
					if (!Listed || RenewDisplayListOnNextDrawing)
					{
						GenList(renderingParams, ListMode.CompileAndExecute);

						if (RenewDisplayListOnNextDrawing)
							RenewDisplayListOnNextDrawing = false;
					}

					else
						CallList();
				}

				else
					Draw(renderingParams); //描画
			}

			OnModelDrawn();

			// Children are drawn even when this model is hidden or a carrier; only ChildrenVisible
			// stops them.
			if (ChildrenVisible)
				DrawChildren(renderingParams);

			GL.PopMatrix(); //トランスフォームをもとに戻す。
			OnSceneDrawn();
		}


		/// <summary>
		/// 表示リストを生成する必要があれば、生成を行います。
		/// そのうえで、名前変数を積みながら、シーンの描画を行います。
		/// <paramref name="name"/> はシーンに積むモデルのオフセットです。
		/// このモデルは、渡された値を使って、自身とその子モデルを選択のためにシーンに積みます。
		/// </summary>
		/// <param name="name">積む名前変数。</param>
		public virtual void DrawSceneForSelectionMode(IRenderingParams renderingParams, uint name)
		{
			OnPreDrawScene();

			// The list is compiled here in Compile mode, which records without drawing, so that
			// DrawForSelection can replay it later through CallList.
			if (DisplayListEnabled)
			{
				if (!Listed || RenewDisplayListOnNextDrawing)
				{
					GenList(renderingParams);

					if (RenewDisplayListOnNextDrawing)
						RenewDisplayListOnNextDrawing = false;
				}
			}

			// Lighting is turned off for every model in selection mode, whatever the Lighting
			// property says.
			GL.Disable(EnableCap.Lighting);

			GL.PushMatrix();
			ApplyPosition(); //座標変換を適用して

			OnPreDrawModel();

			// A model that is not selectable still pushes its matrix and still passes selection
			// drawing on to its children.
			if (Visible && !carrier && Selectable)
				DrawForSelection(renderingParams); //描画

			OnModelDrawn();

			if (ChildrenVisible)
			{
				// Each PushName is at once overwritten by LoadName(i), so while child i draws, the
				// top of the name stack is i, and that child pushes one more entry for its own
				// children. A hit on child 1 of child 2 therefore leaves 2 and then 1 above
				// whatever the caller pushed.
				GL.PushName(name); // "name" を名前スタックに格納する。
				for (int i = 0; i < childrenList.Count; i++)
					if (childrenList[i] != null)
					{
						GL.LoadName((uint)i);
						childrenList[i].DrawSceneForSelectionMode(renderingParams, (uint)i);
					}
				GL.PopName(); //スタックの先頭から取り出す。

				OnChildrenDrawn();
			}

			GL.PopMatrix(); //トランスフォームをもとに戻す。
			OnSceneDrawn();
		}

		#region 2D描写用メソッド

		/// <summary>
		/// 指定したレンダリングパラメータを指定して、2D空間のシーン描画を行います。
		/// </summary>
		/// <param name="renderingParams"></param>
		public virtual void DrawScene2D(IRenderingParams renderingParams)
		{
			// Unlike DrawScene, this raises no pre-draw events, leaves lighting as it is and uses
			// no display list.
			GL.PushMatrix();
			ApplyPosition(); //座標変換を適用して

			if (Visible && !carrier)
				Draw2D(renderingParams);//描画

			OnModelDrawn();

			if (ChildrenVisible)
				DrawChildren2D(renderingParams);

			GL.PopMatrix(); //トランスフォームをもとに戻す。
		}

		//子モデルのDrawScene2Dメソッドを呼ぶ。
		public virtual void DrawChildren2D(IRenderingParams renderingParams)
		{
			foreach (Model child in childrenList)
			{
				child.DrawScene2D(renderingParams);
			}
		}

		#endregion

		//ディスプレイリストを生成します。
		public virtual void GenList(IRenderingParams renderingParams)
		{
			// Compile mode records the draw calls without executing them.
			GenList(renderingParams, ListMode.Compile);
		}

		//ディスプレイリストを生成します。
		//OpenGLのリスト生成モードを指定できます。
		public virtual void GenList(IRenderingParams renderingParams, ListMode listMode)
		{
			// Does nothing when display lists are disabled or the model is a carrier, so in those
			// cases Listed stays false.
			if (displayListEnabled && !carrier)
			{
				// The first call builds the DisplayList from the model's name; later calls give
				// the existing object a fresh list number from GL.GenLists(1).
				if (displayList == null)
					displayList = new DisplayList(name);

				else
					displayList.ReGenList((uint)GL.GenLists(1));

				// Every GL call that Draw makes between NewList and EndList is recorded into the
				// list; with ListMode.Compile nothing appears on screen yet.
				displayList.NewList(listMode);
				Draw(renderingParams);
				displayList.EndList();
			}
		}

		//ディスプレイリストを実行します。
		public virtual void CallList()
		{
			// Skipped without error when lists are disabled or for carriers. Otherwise the list
			// must already exist or an exception is thrown, so GenList has to run first.
			if (displayListEnabled && !carrier)
			{
				if (displayList != null)
				{
					displayList.CallList();
					OnDisplayListCalled();
				}

				else
					throw new Exception("ディスプレイリストが作成されていません。リストを作成してから呼び出しを行ってください｡\r\nディスプレイリストの作成は、GenListメソッドで行います。");
			}
		}

		//子モデルを含めて、すべてのディスプレイリストを再生成します。
		public void ReGenListWithChildren(IRenderingParams renderingParams)
		{
			// Compiles this model before its children, in preorder; nothing is drawn, because the
			// Compile overload is used.
			GenList(renderingParams);

			foreach (Model child in childrenList)
				child.ReGenListWithChildren(renderingParams);
		}

		//表示リストが呼ばれたときに発生するイベントを呼び出します。
		public virtual void OnDisplayListCalled()
		{
			// Each On method checks for subscribers first and passes this model as the sender.
			if (DisplayListCalled != null)
				DisplayListCalled(this);
		}

		//このモデルの描画が行われたときに発生するイベントを呼び出します。
		public virtual void OnModelDrawn()
		{
			if (ModelDrawn != null)
				ModelDrawn(this);
		}

		//このモデルの描画が行われる直前に発生するイベントを呼び出します。
		public virtual void OnPreDrawModel()
		{
			if (PreDrawModel != null)
				PreDrawModel(this);
		}

		//シーンの描画が行われる直前に発生するイベントを呼び出します。
		public virtual void OnPreDrawScene()
		{
			if (PreDrawScene != null)
				PreDrawScene(this);
		}

		//シーンの描画が行われた後(描画に失敗した場合にも発生)に発生するイベントを呼び出します。
		public virtual void OnSceneDrawn()
		{
			if (SceneDrawn != null)
				SceneDrawn(this);
		}

		/// <summary>
		/// 指定したレンダリングパラメータを指定して、オブジェクトが内部で定義する描画を行います。
		/// この描画操作によって、OpenGLの描画命令が呼ばれ、シーンへの描画が行われます。
		/// </summary>
		/// <param name="renderingParams"></param>
		public abstract void Draw(IRenderingParams renderingParams);

		/// <summary>
		/// 指定したレンダリングパラメータを指定して、オブジェクトが内部で定義する2D空間の描画を行います。
		/// </summary>
		/// <param name="renderingParams"></param>
		public abstract void Draw2D(IRenderingParams renderingParams);


		//選択時に親と、子を描画をするときに使用する。
		//ディスプレイリストの再生成はスキップされる。
		//モデルの質感や色を保存して、描画メソッドで設定するなどして、モデルを選択状態として置き換えて描画する必要がある場合は、このメソッドをオーバーライドしてください。
		public virtual void DrawForSelection(IRenderingParams renderingParams)
		{
			// Replays the list compiled earlier by DrawSceneForSelectionMode; with lists disabled
			// it falls back to Draw.
			if (DisplayListEnabled)
				CallList();

			else
				Draw(renderingParams);
		}

		//パーツの子オブジェクトのDrawメソッドを呼ぶ。
		//もし、ディスプレイリストを使用しているなら、呼ぶ前に必要があればディスプレイリストを生成する。
		public virtual void DrawChildren(IRenderingParams renderingParams)
		{
			// Each child runs its full DrawScene, with its own events, lighting and matrix push,
			// inside this model's transform.
			foreach (Model child in childrenList)
				child.DrawScene(renderingParams);

			OnChildrenDrawn();
		}

		//子オブジェクトの表示を完了した後に発生するイベントを発生させる。
		public virtual void OnChildrenDrawn()
		{
			if (ChildrenDrawn != null)
				ChildrenDrawn(this);
		}

		#endregion

		#region 親子モデルに関する処理

		//階層構造と子モデルの深さを確認します。階層構造がループしていたら、例外を投げます。
		void CheckStructAndDepth()
		{
			// Cycle checks run in both directions before depths are rewritten for this model and
			// everything below it.
			CheckParents(this);
			GetDepth();
			CheckChildrensDepth(this);
		}

		//再帰的に階層構造を確認します。 
		void CheckParents(Model sender)
		{
			// Walks up the ancestors and throws if the model that started the check is found among
			// them.
			if (Parent == null)
				return;

			if (Parent == sender)
				throw new Exception("モデルの階層構造がループしています。 : " + sender.ToString());

			Parent.CheckParents(sender);
		}

		//再帰的に子モデルの深さをチェックします。
		void CheckChildrensDepth(Model sender)
		{
			foreach (Model child in childrenList)
			{
				// Meeting the starting model again below itself means the tree loops. Otherwise
				// each child gets this model's depth plus one.
				if (child == sender)
					throw new Exception("モデルの階層構造がループしています。 : " + sender.ToString());

				child.depth = depth + 1;
				child.CheckChildrensDepth(sender);
			}
		}

		//モデルの名前を返します。
		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// 子モデルから、指定した名前を持つモデルを再帰的に検索します。(名前空間を使用した相対パスによる検索もサポートしています。)
		/// この子モデルと、その子モデルの名前がヌル参照か空文字列だった場合はヌル参照が返ってきます。
		/// 第一引数は、"モデル名.モデル名.モデル名"のように、"."でつないだ名前を指定して、親子関係にあるモデルの相対パスを指定することもできます。
		/// </summary>
		/// <param name="name">名前空間を使った階層構造を利用した名前でも可。</param>
		/// <returns>モデルの名前に、指定した名前が見つからなかった場合はヌル参照を返します。</returns>
		public virtual Model FindChild(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name", "引数がnullです。");

			// Splits only at the first dot, so "a.b.c" becomes "a" and "b.c", and recursion
			// resolves the rest.
			string[] names = name.Split(new char[] { '.' }, 2);

			Model child = null;

			// A first segment equal to this model's own name selects this model; if there is no
			// rest of path, it is the result.
			if (names[0] == this.name)
			{
				child = this;

				if (names.Length == 1)
					return this;
			}

			else
				child = childrenList[names[0]];


			// Example: on a model named "root" with child "a" that has child "b", "a.b" finds "a"
			// by index lookup and "b" through this recursive call. If the first segment matches
			// nothing, the whole path is retried inside each child's subtree in order.
			if (child != null && names.Length > 1)
				child = child.FindChild(names[1]);

			else if (child == null)
			{
				foreach (Model item in childrenList)
				{
					child = item.FindChild(name);

					if (child != null)
						break;
				}
			}

			return child;
		}

		//n番目に見つけた子を返すメソッドの再帰メソッド
		Model FindChildPrivate(ref int n)
		{
			// Numbers models in preorder: this model is 0, then each child's subtree in turn. n is
			// shared by reference, so each visited model uses up one count.
			if (n < 0)
				return null;

			if (n == 0)
				return this;

			Model child = null;

			// Example: a root with children A (which has child A1) and B. n = 3 becomes 2 here, A
			// takes it to 1, and A1 takes it to 0 and finds nothing below. B is then reached with
			// 0 and returned, and an n beyond the last model gives null.
			n--;
			for (int i = 0; i < childrenList.Count; i++)
			{
				child = childrenList[i].FindChildPrivate(ref n);

				if (child != null)
					break;
			}

			return child;
		}

		//n番目に見つけた子を返します。 n番目は、子の子モデルを調べる際に、自分の子モデルより、その子、孫モデルと調べていったときに、count回目に見つかるモデルのことです。
		public Model FindChild(int n)
		{
			// The numbering follows the order of ToModelList and ToModelArray, so FindChild(k)
			// returns element k of either.
			return FindChildPrivate(ref n);
		}

		//子モデルから指定した名前を持つモデルを再帰的に検索します。
		//この子モデルと、その子モデルの名前がヌル参照か空文字列だった場合はヌル参照が返ってきます。
		public Model FindParent(string childName)
		{
			if (childName == null)
				throw new ArgumentNullException("childName", "引数がnullです。");

			Model parent = null;

			// Only direct children are compared by name. If none matches, each child's subtree is
			// searched in order and the first model holding the name is returned.
			int index = childrenList.IndexOf(childName);

			if (index != -1)
			{
				parent = this;
				return parent;
			}

			if (index == -1)
				foreach (Model item in childrenList)
				{
					parent = item.FindParent(childName);

					if (parent != null)
						break;
				}

			return parent;
		}

		//子モデルから指定したモデルを再帰的に検索します。
		//この子モデルと、その子モデルの名前がヌル参照か空文字列だった場合はヌル参照が返ってきます。
		public Model FindParent(Model child)
		{
			if (child == null)
				throw new ArgumentNullException("child", "引数がnullです。");

			Model parent = null;

			// Uses the list's IndexOf for the model itself, so this matches the instance rather
			// than its name.
			int index = childrenList.IndexOf(child);

			if (index != -1)
			{
				parent = this;
				return parent;
			}

			if (index == -1)
				foreach (Model item in childrenList)
				{
					parent = item.FindParent(child);

					if (parent != null)
						break;
				}

			return parent;
		}

		//このモデルの最上位の親を探して、その親モデルのオブジェクトを返します。
		public Model GetTopParent()
		{
			// Recurses upward to the model that has no parent; a model with no parent returns
			// itself.
			if (Parent == null)
				return this;

			else
				return Parent.GetTopParent();
		}

		//指定した名前の子モデル(再帰で検索)を、別の親に移動します。
		public void MoveChild(string targetName, Model destination)
		{
			// The name is first resolved to the model that holds it, and the model to move is then
			// taken from that holder.
			Model target = FindParent(targetName);
			Model child = target != null ? target.FindChild(targetName) : null;

			if (destination == null)
				throw new ArgumentNullException("destination", "移動先のモデルがnullです。");

			if (target == null)
				throw new ArgumentException("このモデルの子モデルではありません。", "targetName");

			if (child == destination)
				throw new ArgumentException(" 引数 \"targetName\" と \"destination\" で指定されたオブジェクトが同一です。");

			// Rejects a destination inside the moved subtree, since moving a model under its own
			// descendant would make the tree loop.
			if (child.FindParent(destination) != null)
				throw new ArgumentException("移動先のモデルが移動するモデルの子孫です。", "destination");

			// Removes the child from its current parent and adds it to the destination's list,
			// then refreshes the depths of the moved subtree.
			child.Parent.childrenList.Remove(child);
			destination.childrenList.Add(child);
			child.CheckStructAndDepth();
		}

		//指定したモデル(再帰で検索)を、別の親に移動します。
		public void MoveChild(Model target, Model destination)
		{
			// Here the variable named child holds the current parent of target, found by searching
			// this model's subtree; null means target is not below this model.
			Model child = FindParent(target);

			if (destination == null)
				throw new ArgumentNullException("destination", "移動先のモデルがnullです。");

			if (child == null)
				throw new ArgumentException("このモデルの子モデルではありません。", "target");

			if (target == destination)
				throw new ArgumentException(" 引数 \"targetName\" と \"destination\" で指定されたオブジェクトが同一です。");

			if (target.FindParent(destination) != null)
				throw new ArgumentException("移動先のモデルが移動するモデルの子孫です。", "destination");

			target.Parent.childrenList.Remove(target);
			destination.childrenList.Add(target);
			target.CheckStructAndDepth();
		}

		//指定したモデル名を持つ子モデルを、ツリーから削除する。
		public void RemoveChild(string targetName)
		{
			// The name may be a dotted path resolved by FindChild, and the model is removed from
			// whichever list holds it.
			Model target = FindChild(targetName);

			if (target == null)
				throw new ArgumentException("このモデルの子モデルではありません。", "targetName");

			target.Parent.childrenList.Remove(target);
		}

		//指定したモデルを、ツリーから削除する。
		public void RemoveChild(Model target)
		{
			// Uses the target's own Parent, so there is no check that target lies below this
			// model.
			target.Parent.childrenList.Remove(target);
		}

		//このモデルの子モデルに指定したメソッドを適用します。
		public virtual void ForEachOfChildren<ArgumentType>(ApplyToChild<ArgumentType> method, ArgumentType argument)
		{
			// Applies the method to this model first, then to each descendant in preorder.
			method.Invoke(this, argument);

			for (int i = 0; i < childrenList.Count; i++)
				childrenList[i].ForEachOfChildren<ArgumentType>(method, argument);
		}

		//このモデルと、子モデルをすべてまとめて配列にして返します。
		public Model[] ToModelArray()
		{
			//このモデルを配列で返す。
			Model[] models = new Model[] { this };

			//子モデルを格納した配列を並べて、一つの配列に格納する。
			for (int i = 0; i < childrenList.Count; i++)
			{
				// Preorder: this model first, then each child's subtree. The array is rebuilt and
				// copied once per child.
				Model[] childModels = childrenList[i].ToModelArray();

				Model[] temp = models;

				models = new Model[temp.Length + childModels.Length];

				temp.CopyTo(models, 0);
				childModels.CopyTo(models, temp.Length);
			}

			return models;
		}

		//このモデルと、子モデルをすべてまとめてリストにして返します。
		public List<Model> ToModelList()
		{
			List<Model> models = new List<Model>();

			//モデルを格納する
			models.Add(this);

			//子モデルを格納した配列を並べて、一つの配列に格納する。
			for (int i = 0; i < childrenList.Count; i++)
			{
				// Same preorder as ToModelArray and FindChild(int).
				List<Model> childModels = childrenList[i].ToModelList();

				models.AddRange(childModels);
			}

			return models;
		}

		//親の位置情報から得られるモデルビュー行列を返します。
		public float[] GetParentTransform()
		{
			// A model with no parent contributes nothing, so the recursion ends at the identity
			// matrix.
			if (Parent == null)
				return Matrix.IdentityF;

			// Builds the chain from the top ancestor down, combining the grandparent chain with
			// the parent's own Position matrix. This model's own Position is not included.
			float[] parentTrans = Parent.GetParentTransform();

			//親モデルが持つ行列を作る。
			float[] parentIdentity = Parent.Position.GetTransformMatrix();

			//モデルビュー行列を合成して、子モデルに引き継ぐ行列を作成する。
			return Matrix.GetMultiplied(parentTrans, parentIdentity);
		}

		//親の位置の適用を行います。
		public void ApplyParentPosition()
		{
			if (Parent == null)
				return;

			// Applies the ancestors, top first, onto the current matrix, stopping short of this
			// model's own position.
			Parent.ApplyParentPosition();
			Parent.ApplyPosition();
		}

		#endregion

		#region 位置変更メソッド

		/// <summary>
		/// 指定したモデルビューおよび射影行列を使用して、ワールド空間でモデルをスクリーン空間の移動量だけ移動させます。
		/// </summary>
		/// <param name="transformMatrixSet">さいときに使用した、モデルビュー行列、投影行列、視点行列を含んだオブジェクト。</param>
		/// <param name="fromWinX">移動前の位置を示す X スクリーン座標。</param>
		/// <param name="fromWinY">移動前の位置を示す Y スクリーン座標。</param>
		/// <param name="fromDepth">移動前の位置を示す深度値 (0.0 ～ 1.0の範囲)。</param>
		/// <param name="destWinX">移動先の位置を示す X スクリーン座標。</param>
		/// <param name="destWinY">移動先の位置を示す Y スクリーン座標。</param>
		/// <param name="destDepth">移動先の位置を示す深度値 (0.0 ～ 1.0の範囲)。</param>
		/// <param name="pickedObjectCoord">移動のために指定した(選択した)オブジェクトのオブジェクト座標。不明な場合はヌル参照でも可。このオブジェクトは移動後のワールド空間の位置を計算するために必要です。</param>
		public void TranslateOnWindow(TransformMatrixes transformMatrixSet, double fromWinX, double fromWinY, double fromDepth, ref double destWinX, ref double destWinY, ref double destDepth, double[] pickedObjectCoord)
		{
			//モデルビュー行列を退避
			MatrixMode mode = glp.CurrentMatrixMode;
			// Saves the caller's matrix mode and pushes the modelview matrix, so the GL state is
			// restored at the end.
			GL.MatrixMode(MatrixMode.Modelview);
			GL.PushMatrix();

			double[] modelview = transformMatrixSet.Modelview;
			GL.LoadMatrix(modelview);

			// After the given modelview is loaded, the parent chain is applied, so unprojection
			// returns points in the frame this model's Position lives in.
			ApplyParentPosition();

			double[] currentModelview = glp.CurrentModelviewMatrixDouble;

			double[] projection = transformMatrixSet.Projection;
			int[] viewport = transformMatrixSet.Viewport;

			//移動前の地点のワールド座標を求める。
			double[] fromWorldCoord = new double[0x03];
			// Both window points are unprojected with the same matrices, and their difference is
			// the translation applied to the Position.
			Glu.UnProject(
				fromWinX, fromWinY, fromDepth,
				currentModelview, projection, viewport,
				out fromWorldCoord[0x00], out fromWorldCoord[0x01], out fromWorldCoord[0x02]);

			//移動先の地点のワールド座標を求める。
			double[] destWorldCoord = new double[0x03];
			Glu.UnProject(
				destWinX, destWinY, destDepth,
				currentModelview, projection, viewport,
				out destWorldCoord[0x00], out destWorldCoord[0x01], out destWorldCoord[0x02]);

			//移動量を求める。
			double[] moveDist = Vector.GetSubed(destWorldCoord, fromWorldCoord);

			//平行移動する。
			this.Position.TranslateOnWorld((float)moveDist[0], (float)moveDist[1], (float)moveDist[2]);


			//選択中のオブジェクトの座標が与えられていたら、その座標が指定したウィンドウズ座標上に移動するように、ウィンドウ座標を書き換える。
			if (pickedObjectCoord != null)
			{
				// Applying the moved position makes the current matrix map object coordinates, so
				// projecting the picked point rewrites destWinX, destWinY and destDepth to where
				// that point now sits on screen.
				ApplyPosition();

				double[] modelViewTemp = glp.CurrentModelviewMatrixDouble;

				Glu.Project(
					pickedObjectCoord[0x00], pickedObjectCoord[0x01], pickedObjectCoord[0x02],
					modelViewTemp, projection, viewport,
					out destWinX, out destWinY, out destDepth);
			}

			//モデルビュー行列を戻す。
			GL.PopMatrix();
			GL.MatrixMode(mode);
		}

		/// <summary>
		/// 指定したモデルビューおよび射影行列を使用して、ワールド空間でモデルをスクリーン空間の移動量だけ移動させます。
		/// このメソッドは、格子点にオブジェクトを平行移動させるメソッドです。
		/// 戻り値は、オブジェクトが格子点に立ち寄ったかどうかを示す値を返します。
		/// </summary>
		/// <param name="gridSizeX">格子点の間隔の長さX。</param>
		/// <param name="gridSizeY">格子点の間隔の長さY。</param>
		/// <param name="gridSizeZ">格子点の間隔の長さZ。</param>
		/// <param name="onGrid">格子点の平行移動を行うかどうかを示す値。falseに設定した場合は格子点に移動せず通常の平行移動が行われます。</param>
		/// <param name="transformMatrixSet">さいときに使用した、モデルビュー行列、投影行列、視点行列を含んだオブジェクト。</param>
		/// <param name="fromWinX">移動前の位置を示す X スクリーン座標。</param>
		/// <param name="fromWinY">移動前の位置を示す Y スクリーン座標。</param>
		/// <param name="fromDepth">移動前の位置を示す深度値 (0.0 ～ 1.0の範囲)。</param>
		/// <param name="destWinX">移動先の位置を示す X スクリーン座標。</param>
		/// <param name="destWinY">移動先の位置を示す Y スクリーン座標。</param>
		/// <param name="destDepth">移動先の位置を示す深度値 (0.0 ～ 1.0の範囲)。</param>
		/// <param name="pickedObjectCoord">移動のために指定した(選択した)オブジェクトのオブジェクト座標。不明な場合はヌル参照でも可。このオブジェクトは移動後のワールド空間の位置を計算するために必要です。</param>
		/// <returns></returns>
		public bool TranslateOnGridOnWindow(double gridSizeX, double gridSizeY, double gridSizeZ, bool onGrid,
			TransformMatrixes transformMatrixSet,
			double fromWinX, double fromWinY, double fromDepth, ref double destWinX, ref double destWinY, ref double destDepth,
			double[] pickedObjectCoord)
		{
			//モデルビュー行列を退避
			MatrixMode mode = glp.CurrentMatrixMode;
			GL.MatrixMode(MatrixMode.Modelview);
			GL.PushMatrix();

			double[] modelview = transformMatrixSet.Modelview;
			GL.LoadMatrix(modelview);

			ApplyParentPosition();

			double[] currentModelview = glp.CurrentModelviewMatrixDouble;

			double[] projection = transformMatrixSet.Projection;
			int[] viewport = transformMatrixSet.Viewport;


			//移動前の地点のワールド座標を求める。
			double[] fromWorldCoord = new double[0x03];
			Glu.UnProject(
				fromWinX, fromWinY, fromDepth,
				currentModelview, projection, viewport,
				out fromWorldCoord[0x00], out fromWorldCoord[0x01], out fromWorldCoord[0x02]);

			//移動先の地点のワールド座標を求める。
			double[] destWorldCoord = new double[0x03];
			Glu.UnProject(
				destWinX, destWinY, destDepth,
				currentModelview, projection, viewport,
				out destWorldCoord[0x00], out destWorldCoord[0x01], out destWorldCoord[0x02]);


			//移動量を求める。
			double[] moveDist = Vector.GetSubed(destWorldCoord, fromWorldCoord);

			//移動前の位置
			float[] fromPos = this.Position.PositionWorld;

			//平行移動して、
			this.Position.TranslateOnWorld((float)moveDist[0], (float)moveDist[1], (float)moveDist[2]);

			//移動後の位置
			float[] destPos = this.Position.PositionWorld;

			//位置を元に戻しておく。
			this.Position.TranslateAtWorld(fromPos);


			//格子点に移動した値を求める。
			//最も近い格子点と位置の差が大きい場合のみ移動を行う。
			bool update = false;
			// The candidate position was found by translating and then moving back to fromPos, so
			// the model is unchanged until this block decides.
			double[] offset = { gridSizeX, gridSizeY, gridSizeZ };
			double[] gridsMoveDist = new double[0x03];
			for (int i = 0; i < 3; i++)
			{
				// Rounds to the nearest grid index, negative coordinates included.
				int from = (int)Math.Floor(fromPos[i] / offset[i] + 0.5);
				// Example with grid size 1: from 0.9 gives index 1, dest 1.4 gives 1 and no move,
				// and dest 1.6 gives 2. A value of -0.6 gives -1, because Floor rounds downward.
				int dest = (int)Math.Floor(destPos[i] / offset[i] + 0.5);

				if (from != dest)
				{
					update = true;
					// The move is a whole number of grid steps from the current position, so any
					// offset from the grid is kept: 0.9 moved one step becomes 1.9.
					gridsMoveDist[i] = (dest - from) * offset[i];
				}
			}

			//格子点に移動する移動量が求まったので、移動量を変更する。
			if (update)
				this.Position.TranslateOnWorld((float)gridsMoveDist[0x00], (float)gridsMoveDist[0x01], (float)gridsMoveDist[0x02]);


			//選択中のオブジェクトの座標が与えられていたら、その座標が指定したウィンドウズ座標上に移動するように、ウィンドウ座標を書き換える。
			if (pickedObjectCoord != null)
			{
				ApplyPosition();

				double[] modelViewTemp = glp.CurrentModelviewMatrixDouble;

				Glu.Project(
					pickedObjectCoord[0x00], pickedObjectCoord[0x01], pickedObjectCoord[0x02],
					modelViewTemp, projection, viewport,
					out destWinX, out destWinY, out destDepth);
			}

			//モデルビュー行列を戻す。
			GL.PopMatrix();
			GL.MatrixMode(mode);

			// True when any axis crossed into another grid cell. When false, the model stays where
			// it was, though the window coordinates are still reprojected if a picked point was
			// given.
			return update;
		}

		//カメラの視線に対して回転を行う。
		//回転量を指定したウィンドウ上に移動しながら回転する。
		//重要！！
		//回転量を指定したウィンドウ上に移動しながら回転するには、重心を中心に回転する必要がある。
		//重心を中心に回転するのではなく、重心を固定すれば、不自然な形の回転が行われる。
		public void RotateOnWindow(Camera camera, float rotH, float rotV, float rotC)
		{
			// Camera axes: rotH turns the model about the vertical axis, rotV about the horizontal
			// one and rotC about the viewing direction.
			float[] vectorH = camera.GetHorizontalVectorNormalized();
			float[] vectorV = camera.GetVerticalVectorNormalized();
			float[] vectorC = camera.GetDirectionalVectorNormalized();

			//モデルビュー行列を退避
			MatrixMode mode = glp.CurrentMatrixMode;
			GL.MatrixMode(MatrixMode.Modelview);
			GL.PushMatrix();
			// Starting from identity yields only the parent chain, without the camera's view
			// transform.
			GL.LoadIdentity();

			ApplyParentPosition();

			float[] parentModelview = glp.CurrentModelviewMatrixFloat;

			//モデルビュー行列を戻す。
			GL.PopMatrix();
			GL.MatrixMode(mode);

			//逆行列を求める。
			float[] parentModelviewInverse = Matrix.GetInverse(parentModelview);

			//行列の平行移動を表す成分を取り出して、0に設定する。
			parentModelviewInverse[12] = 0.0f;
			// Clearing elements 12 to 14 and 3, 7, 11 and setting 15 to 1 leaves only the 3x3
			// part, so the inverse turns direction vectors into the parent's frame without
			// shifting them.
			parentModelviewInverse[13] = 0.0f;
			parentModelviewInverse[14] = 0.0f;
			parentModelviewInverse[3] = 0.0f;
			parentModelviewInverse[7] = 0.0f;
			parentModelviewInverse[11] = 0.0f;
			parentModelviewInverse[15] = 1.0f;

			if (rotH != 0.0f)
			{
				//同時変換 (ビュー --> ワールド)
				Matrix.TransformCoord(vectorV, parentModelviewInverse);
				// Rotations are applied one after another, each about a camera axis carried into
				// the parent's frame by the matrix above.
				this.Position.RotateOnWorld(rotH, vectorV[0], vectorV[1], vectorV[2]);
			}

			if (rotV != 0.0f)
			{
				//同時変換 (ビュー --> ワールド)
				Matrix.TransformCoord(vectorH, parentModelviewInverse);
				this.Position.RotateOnWorld(rotV, vectorH[0], vectorH[1], vectorH[2]);
			}

			if (rotC != 0.0f)
			{
				//同時変換 (ビュー --> ワールド)
				Matrix.TransformCoord(vectorC, parentModelviewInverse);
				this.Position.RotateOnWorld(rotC, vectorC[0], vectorC[1], vectorC[2]);
			}
		}

		#endregion

		#region 各種、情報を取得するプロパティ

		//子モデルをすべて囲む軸に並行な境界ボックスを取得します。空間上にないオブジェクトの場合は、nullを返します。
		public virtual AABB GetAABBEncloseChildren()
		{
			// A model with no children returns its own AABB, which may be null.
			if (childrenList == null || Children.Count == 0)
				return this.AABB;

			// The array holds this model's box at index 0 and one slot per child after it.
			AABB[] aabbs = new AABB[Children.Count + 1];

			aabbs[0] = this.AABB;

			int num = 1;
			for (int i = 0; i < Children.Count; i++)
			{
				// Each child's box covers its own subtree and is moved into this model's frame by
				// the child's Position matrix before the boxes are combined.
				AABB aabb = Children[i].GetAABBEncloseChildren();

				if (aabb != null)
				{
					aabb.TransformVertexes(childrenList[i].Position.GetTransformMatrix());
					aabbs[num] = aabb;
				}

				num++;
			}

			return new AABB(aabbs);
		}

		/// <summary>
		/// 親、子モデルの位置オフセットからなる AABB を描画します。
		/// 軸に並行な境界ボックス。
		/// </summary>
		/// <param name="mode"></param>
		public void DrawAABB(PrimitiveType mode)
		{
			// Nothing is drawn when the enclosing box is null.
			AABB aabb = GetAABBEncloseChildren();

			if (aabb == null)
				return;

			aabb.Draw(mode);
		}

		/// <summary>
		/// モデルの深さを返します。
		/// </summary>
		/// <returns></returns>
		public int GetDepth()
		{
			// Writes depth on this model and, through the recursion, on each ancestor.
			if (Parent == null)
				depth = 0;

			else
				depth = Parent.GetDepth() + 1;

			return depth;
		}

		/// <summary>
		/// 自分のいる深さの添字列挙を、自分からの先祖の順に取得します。
		/// </summary>
		public int[] GetDepthIndexes()
		{
			Queue<int> depthQueue = new Queue<int>();
			GetDepthIndexes(depthQueue);

			// The queue holds this model's index first, then each ancestor's up to the top, so
			// reversing gives top-down order. Example: a model that is child 0 of child 2 of the
			// top gives [0, 2], reversed to [2, 0], which ModelList.Find(int[]) on the top
			// parent's children resolves back to this model.
			int[] ret = depthQueue.ToArray();

			//キューの要素を、自分からの先祖の順にしないと、名前空間で問題が発生するので、反転してやる。。
			Array.Reverse(ret);

			return ret;
		}

		//深さを求めるための再帰メソッド。
		internal Model GetDepthIndexes(Queue<int> depthQueue)
		{
			if (parent == null)
				return this;

			// Enqueues this model's index within its parent's children, then continues from the
			// parent; the top parent is what is returned.
			depthQueue.Enqueue(Parent.Children.IndexOf(this));

			return Parent.GetDepthIndexes(depthQueue);
		}

		#endregion

		#region 複製メソッド

		/// <summary>
		/// このインスタンスの複製を新しく作成します。
		/// 複製されたインスタンスには、子以下の情報が引き継がれます。
		/// </summary>
		public virtual object Clone()
		{
			// MemberwiseClone copies every field, event subscriptions and flags included; the
			// lines below replace the fields that must not be shared.
			Model ret = (Model)this.MemberwiseClone();

			ret.parent = null;
			// Each copy gets its own Position and no display list, so it compiles a separate list
			// on its first draw.
			ret.position = (Position)position.Clone();
			ret.displayList = null;

			//子モデルのリストの複製
			ret.childrenList = childrenList.Clone(ret);

			return ret;
		}

		/// <summary>
		/// このインスタンスの複製を新しく作成します。
		/// このメソッドは、子モデルも一緒に複製するかどうかを引数で指定できます。
		/// </summary>
		/// <param name="cloneChildren"></param>
		public virtual Model Clone(bool cloneChildren)
		{
			Model ret = (Model)this.MemberwiseClone();

			ret.parent = null;
			ret.position = (Position)position.Clone();
			ret.displayList = null;

			//子モデルのリストの複製
			if (cloneChildren)
				ret.childrenList = childrenList.Clone(ret);

			else
				ret.childrenList = new ModelList(ret);

			return ret;
		}

		#endregion

		#region IDisposable メンバ

		//このオブジェクトで使用している、ディスプレイリストなどのリソースの解放を行います。
		public virtual void Dispose()
		{
			// Children are disposed before the list is cleared and this model's display list is
			// released.
			foreach (Model item in childrenList)
				item.Dispose();

			childrenList.Clear();

			if (displayList != null)
				displayList.Dispose();

			// IsDisposed reports this flag.
			isDisposed = true;
		}

		#endregion

		#region インターフェイスの明示的実装

		/// <summary>
		/// リソースの破棄が完了しているモデルの場合は真、リソースが破棄されていない場合は偽を返します。
		/// </summary>
		public bool IsDisposed
		{
			get { return isDisposed; }
		}

		/// <summary>
		/// このモデルの子モデルのコレクションをインターフェイスを使用して取得します。
		/// </summary>
		ICollection<Model> IItemCollectionOwner<Model>.ItemCollection
		{
			// Returns the same child list as Children.
			get { return Children; }
		}

		//このインスタンスの親モデルのインスタンスをインターフェイスを経由して取得します。
		Model IOwnedItem<Model>.Owner
		{
			get { return Parent; }
		}

		#endregion

		#region 選択情報を使用する処理

		public ISelectable GettHitObject(SelectionData selectionData)
		{
			// An empty name record gives null.
			if (selectionData.names.Length == 0)
				return null;

			Model ret = this;
			// The first entry is skipped. Each later entry is used as a child index one level
			// further down, starting from this model.
			for (int i = 1; i < selectionData.names.Length; i++)
				ret = ret.Children[selectionData.names[i]];

			return ret;
		}

		#endregion
	}

	#endregion
}
