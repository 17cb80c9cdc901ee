/*
 * Runs a real-time 3D demo in a Windows Forms window. Main creates the form, initializes the 3D
 * device, input and the character and ground models, then calls Run in a loop with message pumping
 * until the form is destroyed. Run advances the timer, shows the frame rate in the title and
 * dispatches on the current screen. The main screen turns and moves the character from the arrow
 * keys, places it on the ground mesh with a downward ray, then sets the camera and draws.
 * ChangeScreen and IsScreenChanged share a flag so per-screen setup runs once on that screen's
 * first frame.
 */
namespace Cyber
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Microsoft.DirectX;
	using Microsoft.DirectX.Direct3D;
	using Microsoft.DirectX.DirectInput;
	using CyberLibrary;

    /// <summary>
    /// Summary description for Cyber.
    /// </summary>
    public class Cyber : System.Windows.Forms.Form
    {
        private Cyber3D			cyber3D = new Cyber3D();
        private CyberTimer      timer = new CyberTimer();
        private CyberInput		input = null;
		private Character		character = new Character();
		private Model			ground = new Model();
        private const bool		FULL_SCREEN = false;
        private const int		MAIN_SCREEN = 0;
        private int				screen = 0;
        private bool			changeScreen = true;
		private int				keyUp = 0;
		private int				keyDown = 0;
		private int				keyLeft = 0;
		private int				keyRight = 0;

        public Cyber()
        {
            InitializeComponent();
            ChangeScreen(MAIN_SCREEN);
        }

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

        private bool Initialize()
        {
			if(!cyber3D.Create(this, FULL_SCREEN, true)){
					return false;
			}
			input = new CyberInput(this);
			character.LoadC3DFile(cyber3D.device, "Girl\\", "Girl.c3d");
			ground.LoadMesh(cyber3D.device, "Model\\", "Ground.x");
            return true;
        }

        protected override void Dispose(bool Disposing)
        {
            base.Dispose(Disposing);
            cyber3D.Dispose();
			character.Dispose();
			ground.Dispose();
        }

        static void Main() 
        {
			using(Cyber cyber = new Cyber()){
				if(!cyber.Initialize()){
					MessageBox.Show("初期化できませんでした");
					return;
				}
				cyber.Show();
				// The loop ends once the form is destroyed, for example after Escape calls
				// Dispose.
				while(cyber.Created){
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
            this.changeScreen = true; 
			this.screen = scrn;
        }

        /// <summary>
        /// Returns the flag and clears it, so it is true only once after each ChangeScreen call.
        /// </summary>
        private bool IsScreenChanged()
        {
            bool b = this.changeScreen; 
			this.changeScreen = false;
            return b;
        }

		private void OnPrivateKeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Escape) Dispose();
		}

        private void Run()
        {
            timer.Timer();
            this.Text = "Cyber Library - FPS=" + timer.fps;
            switch (screen){
                case MAIN_SCREEN:
                    MainScreen();
                    break;
            }
        }

		private void MainScreen()
		{
			if(IsScreenChanged()){
				// Runs only on the main screen's first frame, so the animation is not restarted
				// every frame.
				character.SetAnimation(0,60,1,true);
			}
			input.GetInputState(Key.UpArrow, ref keyUp);
			input.GetInputState(Key.DownArrow, ref keyDown);
			input.GetInputState(Key.RightArrow, ref keyRight);
			input.GetInputState(Key.LeftArrow, ref keyLeft);
			// Only PUSH_KEY and HOLD_KEY count as held; Up wins over Down when both are held.
			if((keyUp == CyberInput.PUSH_KEY) || (keyUp == CyberInput.HOLD_KEY)){
				character.move.Z = -500;
			}
			else if((keyDown == CyberInput.PUSH_KEY) || (keyDown == CyberInput.HOLD_KEY)){
				character.move.Z = 500;
			}
			else{
				character.move.Z = 0;
			}
			if((keyLeft == CyberInput.PUSH_KEY) || (keyLeft == CyberInput.HOLD_KEY)){
				// The heading is in degrees and scaled by frame time, so at 0.02 s per frame it
				// turns 3 degrees.
				character.rotate.Y -= 150 * timer.frameTime;
			}
			if((keyRight == CyberInput.PUSH_KEY) || (keyRight == CyberInput.HOLD_KEY)){
				character.rotate.Y += 150 * timer.frameTime;
			}
			// ContouringPath
			float	rad = Geometry.DegreeToRadian(character.rotate.Y);
			Vector3	pos = character.GetPos();
			// At a heading of 0, sin is 0 and cos is 1, so only Z changes: -500 × 0.02 s moves Z
			// by -10.
			pos.X += (float)(Math.Sin(rad) * character.move.Z * timer.frameTime);
			// The ray starts 300 units higher, so ground that rises above the current position is
			// still hit.
			pos.Y += 300;
			pos.Z += (float)(Math.Cos(rad) * character.move.Z * timer.frameTime);
			IntersectInformation inter = new IntersectInformation();
			if(ground.mesh.Intersect(pos, new Vector3(0, -1, 0), out inter)){
				// Dist is measured from the raised ray origin, so the result is the ground height
				// plus 200. With pos.Y at 0 and flat ground at 0, Dist is 300 and Y becomes 200.
				// If the ray misses, the transform is not updated and the character stays put.
				pos.Y = pos.Y + 200 - inter.Dist;
				character.transform = Matrix.RotationY(rad) * Matrix.Translation(pos);
			}
			cyber3D.BeginScene();
			pos = character.GetPos();
			// The camera sits 1000 units along +X and -Z and 200 up, looking at a point 100 above
			// the character.
			cyber3D.SetCamera(new Vector3(pos.X + 1000, pos.Y + 200, pos.Z - 1000), new Vector3(pos.X, pos.Y + 100, pos.Z));
			character.Draw(cyber3D.device, timer.frameTime);
			ground.Draw(cyber3D.device);
			cyber3D.EndScene();
		}
    }
}
