/*
 * Hosts a Direct3D render loop in a Windows Forms window that draws twenty copies of one loaded
 * character at random positions. Main initializes the device, input and characters, then
 * alternates Run with message pumping until the form is destroyed, and OnPaint also calls Run. The
 * changeScreen flag is set by ChangeScreen and cleared when IsScreenChanged reads it, so
 * MainScreen scatters the characters only on the first frame after a screen change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using CyberLibrary;

namespace Cyber
{
	public class Cyber : System.Windows.Forms.Form
	{
		// Constant values

		private const bool FULL_SCREEN = false;

		// Screens

		private const int MAIN_SCREEN = 0;

		// Private variables

		private int screen;
		private bool changeScreen = true;
		private Cyber3D cyber3D = new Cyber3D();
		private CyberTimer timer = new CyberTimer();
		private CyberInput input = null;
		private Character [] knightCHA = null;

		public Cyber()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Initialize screen
			ChangeScreen(MAIN_SCREEN);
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
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnPrivateKeyDown);
		}

		private bool Initialize()
		{
			if (!cyber3D.Create(this, FULL_SCREEN, false))
				return false;

			// Create Input
			input = new CyberInput(this);

			// Load character
			knightCHA = new Character[20];
			knightCHA[0] = new Character();
			// Only the first character loads the file; the rest are filled by Copy from it.
			knightCHA[0].LoadC3DFile(cyber3D.device, "Knight\\", "Knight.c3d");

			for (int i = 1; i < knightCHA.Length; i++)
			{
				knightCHA[i] = new Character();
				knightCHA[i].Copy(knightCHA[0]);
			}

			return true;
		}

		protected override void Dispose(bool Disposing)
		{
			base.Dispose(Disposing);

			// Release DirectX interface
			cyber3D.Dispose();

			// Release char resources
			if (knightCHA != null)
			{
				// Slots are empty when loading the first knight failed in Initialize.
				foreach(Character cc in knightCHA)
					if(cc != null)
						cc.Dispose();
			}
		}

		[STAThread]
		static void Main()
		{
			using(Cyber cyb = new Cyber())
			{
				if(!cyb.Initialize())
				{
					MessageBox.Show("初期化できませんでした");
					return;
				}

				cyb.Show();

				// Created turns false once the form is disposed, for example by Escape, which ends
				// the loop.
				while(cyb.Created)
				{
					cyb.Run();
					Application.DoEvents();
				}

				cyb.Dispose();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Run();
		}

		/// <summary>
		/// Change screen
		/// </summary>
		private void ChangeScreen(int scrn)
		{
			changeScreen  = true;
			screen = scrn;
		}

		/// <summary>
		/// Is screen changed ?
		/// </summary>
		private bool IsScreenChanged()
		{
			bool change = changeScreen;
			// Clearing on read makes this return true at most once per ChangeScreen call.
			changeScreen = false;
			return change;
		}

		private void OnPrivateKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				Dispose();
		}

		private void Run()
		{
			// Count fps
			timer.Timer();

			// Show fps
			this.Text = "Cyber Library - FPS=" + timer.fps;

			switch(screen)
			{
				case MAIN_SCREEN:
					MainScreen();
				break;
			}
		}

		/// <summary>
		/// Draw char
		/// </summary>
		private void MainScreen()
		{
			Random rnd;
			
			// Seed random with current time
			DateTime time = DateTime.Now;
			rnd = new Random((int)time.Ticks);

			if (IsScreenChanged())
			{
				foreach(Character cha in knightCHA)
				{
					// Each offset is the difference of two draws in 0..599, so X spans -599..599;
					// for example 450 - 120 gives 330. Y likewise spans -399..399.
					cha.move.X = rnd.Next(600) - rnd.Next(600);
					cha.move.Y = rnd.Next(400) - rnd.Next(400);
				}
			}

			cyber3D.BeginScene();
			// The camera sits 1000 units in front of the origin, looking at it.
			cyber3D.SetCamera(new Vector3(0, 0, -1000.0f), new Vector3(0.0f, 0.0f, 0.0f));

			foreach(Character cha in knightCHA)
			{
				// Move char
				cha.transform = Matrix.Translation(cha.move.X, cha.move.Y, cha.move.Z);
				cha.Draw(cyber3D.device);
			}

			cyber3D.EndScene();
		}
	}
}
