/*
 * Hosts a Direct3D scene showing a character model in a Windows Forms window. Main creates the
 * form, sets up the 3D device, keyboard input and the character, then calls Run and
 * Application.DoEvents in a loop while the form exists, and OnPaint also calls Run. Run updates
 * the timer, shows the FPS in the title and dispatches on the current screen. Escape disposes the
 * form, so Created turns false and the loop ends.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using CyberLibrary;

namespace Cyber
{
	public class Cyber : Form
	{
		private const bool FULL_SCREEN = false;

		//　変数
		private int screen;
		private bool changeScreen = true;
		private const int MAIN_SCREEN = 0;

		//CyberLibrary インスタンス化
		private CyberLibrary.Cyber3D cyber3D = new CyberLibrary.Cyber3D();
		private CyberLibrary.CyberTimer timer = new CyberLibrary.CyberTimer();
		/// <summary>
		/// Stays null until Initialize succeeds, and MainScreen reads it, so Run must not draw a
		/// frame before then.
		/// </summary>
		private CyberLibrary.CyberInput input = null;
		//Logic をインスタンス化
		private CyberLibrary.Character character = new CyberLibrary.Character();

		//入力状態
		private int keySpace;
		private int keyReturn;

		//コンストラクタ
		public Cyber()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			//シーン管理
			ChangeScreen(MAIN_SCREEN);
		}

		#region Windows フォーム デザイナで生成されたコード
		private void InitializeComponent( )
		{
            System.Resources.ResourceManager resources = 
                new System.Resources.ResourceManager(typeof(Cyber));
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Cyber";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Cyber Library";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(OnPrivateKeyDown);
		}
		#endregion

		#region 初期化
		// (初期化情報を設定・作成 MeshインスタンスとMeshの生成)
		private bool Initialize( )
		{
			//Cyber3D用初期化
			if( cyber3D.Create(this, false, FULL_SCREEN) == false )
			{
				// Returning false makes Main show its message and exit before input or the model
				// are created.
				return false;
			}
			//入力用初期化
			input = new CyberInput(this);

			//C3D関連
			character.LoadC3DFile(cyber3D.device, "Hero\\", "Hero.c3d");
			return true;
		}
		#endregion

		#region 終了処理
		protected override void Dispose( bool Disposing )
		{
			base.Dispose( Disposing );
			cyber3D.Dispose();

			character.Dispose();
		}
		#endregion

		#region エントリ処理
		// (エントリポイント)
		static void Main()
		{
			using (Cyber cyber = new Cyber())
			{
				// 初期化する
				if(cyber.Initialize() == false)
				{
					MessageBox.Show("初期化できませんでした");
					return;
				}

				//表示（初回時）
				cyber.Show();

				// (Windowが表示されている間はアプリケーションを続ける)
				while(cyber.Created)
				{
					cyber.Run();
					// Handles pending window messages between frames, including the KeyDown that
					// Escape relies on.
					Application.DoEvents();
				}
				cyber.Dispose();
			}
		}
		#endregion

		#region OnPaint処理

		// (表示時のイベントハンドラ)
		protected override void OnPaint(PaintEventArgs e)
		{
			//Programを 実行する
			Run();
		}
		#endregion

		#region シーン(Screen)管理
		private void ChangeScreen(int scrn)
		{
			changeScreen = true;
			screen = scrn;
		}

		/// <summary>
		/// Returns the flag and clears it, so setup code runs once per change: the first MainScreen
		/// call after ChangeScreen(MAIN_SCREEN) sees true, and later calls see false.
		/// </summary>
		private bool IsScreenChanged()
		{
			bool tmp =changeScreen;
			changeScreen = false;
			return tmp;
		}
		#endregion

		private void OnPrivateKeyDown(Object sender , KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Escape:
					Dispose();
					break;
			}
		}

		#region 処理実行

		// (処理実行)
		private void Run(){
			
			//Timer作動
			timer.Timer();
			this.Text = "Cyber Library - FPS=" + timer.fps;
			
			switch (screen)
			{
				case MAIN_SCREEN:
					MainScreen();
					break;
			}
		}

		private void MainScreen()
		{
			if(IsScreenChanged())
			{
				// Runs only on the first frame after a screen change, so the animation is not
				// restarted every frame.
				character.SetAnimation(0, 60, 1, true);
			}

			//入力状態取得
			input.GetInputState(Key.Space, ref keySpace);
			input.GetInputState(Key.Return, ref keyReturn);

			//キー入力
			if(keySpace == CyberInput.PUSH_KEY)
			{
				// Space and Return both replace model part 2, each with its own mesh file from
				// Hero\\.
				character.ChangeModel(cyber3D.device, 2, "Hero\\", "Axe.x");
			}

			if(keyReturn == CyberInput.PUSH_KEY)
			{
				character.ChangeModel(cyber3D.device, 2, "Hero\\", "RedSword.x");
			}

			//Rendering Start
			cyber3D.BeginScene();
			// Puts the camera 500 units back along negative z, looking at a point 50 units up.
			cyber3D.SetCamera(new Vector3(0, 0,-500),
				new Vector3(0, 50, 0)); 
			character.Draw(cyber3D.device);
			cyber3D.EndScene();
		}

		#endregion
	}
}
