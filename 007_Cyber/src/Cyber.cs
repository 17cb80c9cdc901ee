/*
 * Runs a Direct3D scene inside a Windows Forms window. Main builds the form and calls Initialize
 * to create the device, input, model and font, then loops over Run and Application.DoEvents until
 * the form is no longer Created. Run advances the timer, puts the frame rate in the title bar and
 * dispatches on screen to MainScreen. MainScreen reads the arrow keys, moves and turns the
 * character by speed times frame time, and draws it with its screen coordinates. ChangeScreen
 * raises a flag that IsScreenChanged consumes, so a screen can do setup on its first frame.
 */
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
		const bool FULL_SCREEN = false;
		//変数定義
		const int MAIN_SCREEN = 0;

		int screen;//現在の画面
		/// <summary>
		/// Set by ChangeScreen and cleared by IsScreenChanged, so it reads true for one frame after
		/// a screen switch.
		/// </summary>
		bool changeScreen = true;//画面がかわったかどうかのフラグ
		int keyUp;
		int keyDown;
		int keyLeft;
		int keyRight;
		Cyber3D cyber3D   = new Cyber3D();
		CyberTimer timer  = new CyberTimer();
		/// <summary>
		/// Stays null until Initialize, so MainScreen depends on Initialize having succeeded first.
		/// </summary>
		CyberInput input  = null;
		CyberLibrary.Character character = new CyberLibrary.Character();
		//Characterクラスの名前はMicrosoft.DirectX.Direct3D名前空間にもあるので
		//明示的に名前空間の指定が必要。

		System.Drawing.Font sysFont      = null;
		Microsoft.DirectX.Direct3D.Font font = null;

		public Cyber()
		{
			InitializeComponent();

			ChangeScreen(MAIN_SCREEN);//最初の画面
		}

		private void InitializeComponent() 
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Cyber));
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(640, 480);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Cyber";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Cyber Library";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(OnPrivateKeyDown);
		}

		bool Initialize() 
		{
			//CyberLibrary初期化
			if(!cyber3D.Create(this, FULL_SCREEN, true)) return false;
			// Input is built only after the device is created; if Create fails, input and both
			// fonts stay null and Main returns.
			input  = new CyberInput(this);

			//Gameで使用するキャラクターを生成する
			character.LoadC3DFile(cyber3D.device, "Girl\\", "Girl.c3d");

			sysFont = new System.Drawing.Font("MS　ゴシック", 24, FontStyle.Bold);
			// The Direct3D font is built from the GDI font and needs the device, so it is created
			// after it.
			font    = new Microsoft.DirectX.Direct3D.Font(cyber3D.device, sysFont);
			return true;
		}

		protected override void Dispose(bool Disposing) 
		{
			//Formクラスのデストラクタをよびだす
			base.Dispose(Disposing);

			//プログラムが終了したら、CyberLibraryクラスの後始末をする
			cyber3D.Dispose();
			character.Dispose();
			// Null checks are needed because Initialize can return before the fonts exist.
			if(sysFont!=null) sysFont.Dispose();
			if(font!=null)    font.Dispose();
		}

		static void Main() 
		{
			using (Cyber cyber = new Cyber()) 
			{
				//using構文
				//within Cyber:newが成功してからDisposeがコールされます
				//usingはDisposeが使用可能なインスタンスでのみ使用可能です
				//Dispose:オブジェクトが持っているお知り消す
				//デストラクター:オブジェクト全体、消す。

				if(!cyber.Initialize())
				{
					System.Windows.Forms.MessageBox.Show("初期化できませんでした");
					return;
				}
				cyber.Show();

				while(cyber.Created)
				{//Formが閉じるまでループする
					cyber.Run();
					// DoEvents handles window messages such as Escape and closing between frames;
					// without it the form would not respond.
					Application.DoEvents();
					//ループする条件
					//Created:Formが作成されたらtrue。　Formが表示された時点でtrue
					//this.Close()でFormを閉じるとループが終了する。
				}
				cyber.Dispose();
			}
		}

		/// <summary>
		/// Repaints also render a frame, so the window redraws when uncovered.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) 
		{
			//Form描画イベント
			Run();
		}

		void ChangeScreen(int scrn)
		{
			//画面の変更を行なうメソッド
			changeScreen = true;
			screen       = scrn;
		}

		/// <summary>
		/// Reads and clears the flag in one step: after ChangeScreen the first call returns true
		/// and every later call returns false.
		/// </summary>
		bool IsScreenChanged()
		{
			bool change  = changeScreen;
			changeScreen = false;

			return change;
		}

		//内部メソッド
		private void OnPrivateKeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Escape) Dispose();
		}

		void Run()
		{
			//プログラムで使用する基本ループ

			timer.Timer();

			this.Text = "Cyber Library - FPS=" + timer.fps;

			switch(screen)
			{
				case MAIN_SCREEN:
									MainScreen();
									break;
			}
		}

		void MainScreen()
		{
			if(IsScreenChanged())
			{
				// Starts the animation only on the first frame of this screen, not every frame.
				character.SetAnimation(0.0f, 60.0f, 1.0f, true);
			}

			input.GetInputState(Key.UpArrow,    ref keyUp);
			input.GetInputState(Key.DownArrow,  ref keyDown);
			input.GetInputState(Key.RightArrow, ref keyRight);
			input.GetInputState(Key.LeftArrow,  ref keyLeft);

			// GetInputState writes a code into each key variable; only PUSH_KEY and HOLD_KEY count as
			// held, so any other value leaves the figure still on that axis.
			if(keyUp == CyberInput.PUSH_KEY || keyUp == CyberInput.HOLD_KEY)
			{	
				character.move.Z   = 500.0f;
				character.rotate.Y = 180.0f;
			}
			else
			if(keyDown == CyberInput.PUSH_KEY || keyDown == CyberInput.HOLD_KEY)
			{	
				character.move.Z   = -500.0f;
				character.rotate.Y = 0.0f;
			}
			else
			{
				character.move.Z = 0.0f;
			}

			// Left and right are tested after up and down, so on a diagonal the left or right
			// facing wins in rotate.Y.
			if(keyLeft == CyberInput.PUSH_KEY || keyLeft == CyberInput.HOLD_KEY)
			{	
				character.move.X   = -500.0f;
				character.rotate.Y = 90.0f;
			}
			else
			if(keyRight == CyberInput.PUSH_KEY || keyRight == CyberInput.HOLD_KEY)
			{	
				character.move.X   = 500.0f;
				character.rotate.Y = 270.0f;
			}
			else
			{
				character.move.X = 0.0f;
			}

			//DegreeToRadian関数は角度から弧度を取得する数
			//Direct3DのGeometryクラスに入っているstatic集団の一つです。
			float rotation    = Geometry.DegreeToRadian(character.rotate.Y);
			Vector3 vec3 	  = character.GetPos();

			// Movement scales with frame time: with move.X at 500 and frameTime at 0.016, X grows
			// by 8 this frame.
			vec3.X 		      = vec3.X + character.move.X * timer.frameTime;
			vec3.Z 		      = vec3.Z + character.move.Z * timer.frameTime;
			// Rotation comes before translation, so the model turns about its own origin and is
			// then placed at vec3.
			character.transform = Matrix.RotationY(rotation) * Matrix.Translation(vec3);


			//計算で求めたパラメータをキャラクターの座標にセットする

			Point pos = character.GetScreenPosition(cyber3D.device);

			// 描画開始
			cyber3D.BeginScene();

			//カメラを設定する
			cyber3D.SetCamera(	new Vector3(0.0f, 200.0f, -1000.0f),
								new Vector3(0.0f,   0.0f,     0.0f));
			//D3DXVECTOR3 eye（視点）, D3DXVECTOR3 at（注視点）

			//キャラクターを表示する
			character.Draw(cyber3D.device, timer.frameTime);
			font.DrawText(null, "(" + pos.X + "," + pos.Y + ")", new Rectangle(pos.X, pos.Y, pos.X + 200, pos.Y + 100), DrawTextFormat.None, Color.White);

			// 描画終了
			cyber3D.EndScene();
		}
	}
}
