/*
 * Runs a window as a polling game loop on CyberLibrary. Main creates the form and calls Initialize
 * to set up 3D, input and sound and to load two sounds. It then alternates Run and message pumping
 * while the form exists. Run updates the timer, shows the frame rate in the title and dispatches
 * on screen, and MainScreen plays a sound per key and draws an empty scene.
 */
using System.Drawing;
using System.Windows.Forms;
using CyberLibrary;

namespace Cyber
{
	public class Cyber : System.Windows.Forms.Form
	{
		// 定数の宣言
		private const bool FULL_SCREEN = false;
		private const int  MAIN_SCREEN = 0;
		// 変数の宣言
		private int screen;
		/// <summary>
		/// Starts true so the first screen sees a change; ChangeScreen sets it again and
		/// IsScreenChanged clears it after one read.
		/// </summary>
		private bool changeScreen = true;
		private int cut;
		private int go;
		private int keySpace;
		private int keyReturn;
		
		// CyberLibrary のインスタンスを生成
		private Cyber3D cyber3D = new Cyber3D();
		private CyberTimer timer = new CyberTimer();
		private CyberInput input = null;
		private CyberSound sound = null;
		
		public Cyber()
		{
			InitializeComponent();
			ChangeScreen(MAIN_SCREEN);
		}

		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Cyber));
			//
			// Cyber
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(640, 480);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Cyber";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Cyber Library";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnPrivateKeyDown);

		}
		
		// Direct3Dの初期化
		private bool Initialize()
		{
			if(!cyber3D.Create(this, FULL_SCREEN, false))
			{
				return false;
			}

			// 入力デバイスを作成
			input = new CyberInput(this);
		
			// 音声デバイスを作成
			sound = new CyberSound(this);

			// 音を読み込む
			cut = sound.LoadSound("Sound\\Cut.wav");
			go  = sound.LoadSound("Sound\\Go.wav");

			return true;
		}
		
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
				
			cyber3D.Dispose();
			// Initialize can return false before the sound device is created, so sound may still
			// be null here.
			if(sound != null)
			{
				sound.Dispose();
			}
		}

		// アプリケーションの主エントリ ポイントです。

		static void Main() 
		{
			using(Cyber cyber = new Cyber())
			{
				if(!cyber.Initialize())
				{
					MessageBox.Show("初期化できませんでした");
					return;
				}

				cyber.Show();

				// Created turns false once the form is disposed, for example by the Escape
				// handler, which ends the loop.
				while(cyber.Created)
				{
					cyber.Run();
					Application.DoEvents();
				}

				cyber.Dispose();
			}
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			Run();
		}

		private void ChangeScreen(int scrn)
		{
			changeScreen = true;
			screen = scrn;
		}

		private bool IsScreenChanged()
		{
			bool change = changeScreen;
			changeScreen = false;

			return change;
		}

		// ESCキーが押されたらアプリケーションを終了する
		private void OnPrivateKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyData == System.Windows.Forms.Keys.Escape)
			{
				this.Dispose();
			}
		}

		private void Run()
		{
			timer.Timer();
			this.Text = "Cyber Library - FPS=" + timer.fps;

			switch(screen)
			{
				case MAIN_SCREEN:
					MainScreen();
					break;
			}
		}

		private void MainScreen()
		{
			IsScreenChanged();

			// The key fields are passed by reference so GetInputState can keep each key's state
			// between frames.
			if(input.GetInputState(Microsoft.DirectX.DirectInput.Key.Space, ref keySpace))
			{
				// スペースキーでGo音を再生
				sound.Play(go, false);
			}

			if(input.GetInputState(Microsoft.DirectX.DirectInput.Key.Return, ref keyReturn))
			{
				// EnterキーでCut音を再生
				sound.Play(cut, false);
			}

			cyber3D.BeginScene();
			// The camera sits 1000 units back on the z axis, looking at the origin.
			cyber3D.SetCamera(new Microsoft.DirectX.Vector3(0, 0, -1000), new Microsoft.DirectX.Vector3(0, 0, 0));
			cyber3D.EndScene();
		}
	}
}
