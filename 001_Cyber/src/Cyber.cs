/*
 * Runs a Windows Forms window as a DirectX render loop. Main creates the form, initializes the
 * full-screen 3D device and input, then alternates Run with message pumping until the form is no
 * longer created. Run ticks the timer and dispatches on the current screen id. The main screen
 * draws an empty scene with the camera at z = -1000 looking at the origin.
 */
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using CyberLibrary;

namespace Cyber
{
	/// <summary>
	/// Cyber の概要の説明です。
	/// </summary>
	public class Cyber : System.Windows.Forms.Form
	{
		private const bool FULL_SCREEN = true;

		private const int MAIN_SCREEN = 0;

		private int screen;

		/// <summary>
		/// Starts true, so the first frame of a screen sees a change. IsScreenChanged clears it.
		/// </summary>
		private bool changeScreen = true;


		private Cyber3D cyber3D = new Cyber3D();

		private CyberTimer timer = new CyberTimer();

		private CyberInput input = null;

		public Cyber()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			ChangeScreen( MAIN_SCREEN );
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( Cyber ) );
			// 
			// Cyber
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size( 5, 12 );
			this.ClientSize = new System.Drawing.Size( 640, 480 );
			this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
			this.Name = "Cyber";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Cyber Library";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler( this.OnPrivateKeyDown );
		}

		// 初期化処理
		private bool Initialize()
		{
			// If device creation fails, Main shows a message and returns before the form is shown.
			if( !cyber3D.Create( this, FULL_SCREEN, false) ) return false;
			input = new CyberInput(this);
			return true;
		}

		// 後始末
		protected override void Dispose( bool Disposing )
		{
			base.Dispose( Disposing );
			cyber3D.Dispose();
		}
		#endregion

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		static void Main() 
		{
			using( Cyber frmCyber = new Cyber() )
			{
				if( frmCyber.Initialize() == false ) 
				{
					MessageBox.Show("初期化できませんでした");
					return;
				}
				frmCyber.Show();

				// Windows OS のメッセージ処理ループ
				while( frmCyber.Created )
				{
					frmCyber.Run();
					Application.DoEvents();
				}
				frmCyber.Dispose();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Run();
		}


		// スクリーンの切り替え
		private void ChangeScreen( int scrn )
		{
			changeScreen = true;
			screen       = scrn;
		}

		// スクリーンが変更されたかどうか
		private bool IsScreenChanged()
		{
			// Read-and-clear: returns true only once per ChangeScreen call.
			bool b = changeScreen;
			changeScreen = false;
			return b;
		}


		// キー入力処理
		private void OnPrivateKeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Escape)
			{
				Dispose();
			}
		}

		// ランタイムで実行する内容
		private void Run()
		{
			timer.Timer();
			switch(screen)
			{
				case MAIN_SCREEN:
					MainScreen();
					break;
			}
		}

		// メインスクリーン
		private void MainScreen()
		{
			// The result is discarded. The call only clears the flag.
			IsScreenChanged();

			cyber3D.BeginScene();
			cyber3D.SetCamera( new Vector3( 0.0f, 0.0f, -1000.0f ), new Vector3( 0.0f, 0.0f, 0.0f ) );
			cyber3D.EndScene();

		}
	}
}
