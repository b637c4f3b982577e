/*
 * Holds the editor and project settings as public fields, with defaults filled in by the
 * constructor.
 */
using System;

namespace PrimesG
{
	public class Setting
    {
		public double Version;			//エディタのバージョン
		public double ProjectVersion;	//プロジェクトのバージョン
		public string ProjectName;      //プロジェクトの名前
		public string FileType;			//ファイルタイプ
		public string path;				//パス
        public string MasterPassWord;	//パスワード
		public Boolean memberEditFlag;	//編集フラグ
		public Boolean editorEditFlag;	//編集フラグ
        public Boolean mileEditoFlag;	//編集フラグ
		public Boolean EditFlag;		//編集フラグ
        public Boolean MakeProject;		//プロジェクトをつくったかどうか
        public string StartPoint;		//実行をするエントリーポイント
		public string CompilePass;      //コンパイラーのパス
        public string SideGuard;        //サイドガード
        public string Nickname;         //ニックネーム
		public string railsProjectPass; //マップの間を直結するエクスポートをするとき

		/// <summary>
		/// ProjectVersion, path, SideGuard and Nickname are not set here, so they start at 0 or
		/// null rather than an empty string.
		/// </summary>
		public Setting()
		{
			EditFlag = false;
			Version = 1.0;
			ProjectName = "";
			FileType = "Game";
			MakeProject = false;
			MasterPassWord = "";
			memberEditFlag = false;
			editorEditFlag = false;
			mileEditoFlag = false;
			// With an empty StartPoint there is no file to start, so running it fails until a path
			// is set.
			StartPoint = "";
			CompilePass = "";
			railsProjectPass = "";
		}
    }
}
