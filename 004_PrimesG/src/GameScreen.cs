/*
 * Launches the program named by the shared settings' StartPoint as a separate, shell-started
 * process and stops it on request. Run reports 0 on success or 1 on any failure, and End kills the
 * process that Run started.
 */
using PrimesG.Properties;

namespace PrimesG
{
	class GameScreen
	{
		///<summary>
		///ゲーム画面の描画終了を表すフラグ</summary>
		///<remarks>
		///非0で描画終了。</remarks>
        public int DrawEndFlg;
        System.Diagnostics.Process pEXE = new System.Diagnostics.Process();

        public GameScreen()
        {
            pEXE = new System.Diagnostics.Process();
        }

        ///<summary>
		///終了処理を行います。</summary>
        public void End()
        {
			try {
                // Kill throws when no process was started or it has already exited, so a warning
                // sound replaces the exception.
                pEXE.Kill();
			} catch {
				System.Media.SystemSounds.Hand.Play();
			}
		}

		///<summary>
		///実行を行います</summary>
		///<returns>
		///処理が失敗したか否かのフラグ(0:成功 非0:失敗)</returns>
		public int Run()
		{
			try
			{
                string strPath = Form1._form1Instance.setting.StartPoint;

                //プロセスを起動
                pEXE.StartInfo.FileName = strPath;
                pEXE.StartInfo.CreateNoWindow = false;
                pEXE.StartInfo.UseShellExecute = true;
                // The same path is also passed to the program as its own argument.
                pEXE.StartInfo.Arguments = Form1._form1Instance.setting.StartPoint;
                //プロセスの終了を通知する
                pEXE.EnableRaisingEvents = true ;
				// Exited events are raised on the form's thread.
				pEXE.SynchronizingObject = Form1._form1Instance;

				try {
					// A bad path shows a message here, and Run returns 1.
					pEXE.Start();
				} catch {
					System.Windows.Forms.MessageBox.Show("ファイルを実行できませんでした。ファイルのパスが間違っている可能性があります。");
					return 1;
				}
			}
			catch
			{
				return 1;
			}

			return 0;
		}
	}
}
