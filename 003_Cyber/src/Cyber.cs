/*
 * Runs a windowed Direct3D demo that draws a title string on every frame. Main builds the form,
 * creates the device, input and fonts through Initialize, and then loops, calling Run and pumping
 * window messages until the form is destroyed. Run advances the timer, puts the frame rate in the
 * title bar and draws the current screen. Pressing Escape disposes the form, which ends the loop.
 */
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using CyberLibrary;

namespace Cyber
{
	/// <summary>
	/// Cyber の概要の説明です。
	/// </summary>
	public class Cyber : System.Windows.Forms.Form
	{
		private const bool FULL_SCREEN = false;
		private const int MAIN_SCREEN  = 0;

		private int screen;
		private bool changeScreen = true;

		private CyberLibrary.Cyber3D  cyber3D = new CyberLibrary.Cyber3D();
		private CyberLibrary.CyberTimer timer = new CyberLibrary.CyberTimer();
		private CyberLibrary.CyberInput input = null;
		private System.Drawing.Font sysFont   = null;
		private Microsoft.DirectX.Direct3D.Font font = null;

		public Cyber()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			ChangeScreen(MAIN_SCREEN);
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Cyber));
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(640, 480);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Cyber";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Cyber Library";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnPrivateKeyDown);
		}
		#endregion

		private bool Initialize()
		{
			// Initialize must finish before Run, because the Direct3D font below needs the device
			// that Create makes. If Create fails, Main shows a message and exits.
			if(!cyber3D.Create(this, FULL_SCREEN, false))
			{
				return false;
			}

			input = new CyberInput(this);

			sysFont = new System.Drawing.Font("MS\u3000ゴシック", 24, FontStyle.Bold);
			font    = new Microsoft.DirectX.Direct3D.Font(cyber3D.device, sysFont);

			return true;
		}

		protected override void Dispose( bool Disposing )
		{
			base.Dispose( Disposing );

			cyber3D.Dispose();

			if(sysFont != null)
			{
				sysFont.Dispose();
			}

			if(font != null)
			{
				font.Dispose();
			}
		}

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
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

				// Created becomes false once the form is disposed, for example by pressing Escape,
				// and that ends the loop.
				while(cyber.Created)
				{
					cyber.Run();
					Application.DoEvents();
				}

				cyber.Dispose();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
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
			// Returns the flag and clears it, so it reads true only on the first call after
			// ChangeScreen.
			bool temp = changeScreen;
			changeScreen = false;
			return temp;
		}

		private void OnPrivateKeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Escape)
			{
				this.Dispose();
			}
		}

		private void Run()
		{
			timer.Timer();
			this.Text = "Cyber Library - FPS=" + timer.fps;

			// MAIN_SCREEN is the only case, so any other screen value draws nothing.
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

			cyber3D.BeginScene();

			// Places the camera 1000 units back on the negative Z axis, looking at the origin.
			cyber3D.SetCamera(new Vector3(0.0f, 0.0f, -1000.0f), new Vector3(0.0f, 0.0f, 0.0f));

			//テキスト描画
			font.DrawText(null, "Cyber Library", new Rectangle(100, 100, 400, 150), DrawTextFormat.None, Color.White);

			cyber3D.EndScene();
		}
	}
}
