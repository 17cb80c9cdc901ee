/*
 * Checks P001 closing on Escape, P003's text in the shown frame, the direction helpers, when each
 * light's settings reach the device, and how CyberTimer works out fps. Frames are read back from
 * the form's BackgroundImage, where the stub device's Present leaves its back buffer.
 */
extern alias P001;
extern alias P003;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CyberLibrary;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Xunit;
namespace CyberTests {
	public class ScreenTests {
		[Fact]
		public void EscapeEndsProgram001(){
			P001::Cyber.Cyber form = Program.Start(new P001::Cyber.Cyber());
			Program.Key(form, Keys.A, true);
			Assert.True(form.Created);
			Program.Key(form, Keys.Escape, true);
			// Escape disposes the form inside the key handler, which is why no using block wraps
			// it.
			Assert.True(form.IsDisposed);
			Assert.False(form.Created);
		}
		[Fact]
		public void Program003DrawsItsText(){
			using (P003::Cyber.Cyber form = Program.Start(new P003::Cyber.Cyber())){
				Bitmap shown = (Bitmap)form.BackgroundImage;
				int inside = 0, outside = 0;
				for (int x = 0; x < shown.Width; x += 2){
					for (int y = 0; y < shown.Height; y += 2){
						if (shown.GetPixel(x, y).R < 128){
							continue;
						}
						if (new Rectangle(100, 100, 400, 150).Contains(x, y)){
							inside++;
						}else if (x > 520 || y > 270){
							outside++;
						}
					}
				}
				Assert.True(inside > 20);
				Assert.Equal(0, outside);
				Assert.StartsWith("Cyber Library - FPS=", form.Text);
			}
		}
		[Fact]
		public void DirectionOnEachSideWrapsIntoOneTurn(){
			Vector3 eye = new Vector3(0, 0, 0);
			// Each row holds destination x, z and the expected degrees from the origin. (-1, 10)
			// lies 5.71° off +Z, giving 180 - 5.71 = 174.29; (1, -10) gives 360 - 5.71 = 354.29.
			float[,] cases = { { 0, 10, 180 }, { -10, 0, 90 }, { 0, -10, 0 }, { 10, 0, 270 }, { -1, 10, 174.29f }, { 1, -10, 354.29f } };
			for (int i = 0; i < cases.GetLength(0); i++){
				Vector3 dest = new Vector3(cases[i, 0], 0, cases[i, 1]);
				float degree = CyberExtension.GetDirDegree(eye, dest);
				Assert.InRange(degree, cases[i, 2] - 0.01f, cases[i, 2] + 0.01f);
				// Adding 360 before % 360 turns a negative angle such as -5.71 into 354.29, the
				// range the degree version uses.
				Assert.Equal(degree, (Geometry.RadianToDegree(CyberExtension.GetDirRadian(eye, dest)) + 360) % 360, 2);
			}
			// GetDirDegree2 snaps to the axis with the larger offset: (-10, 9) counts as X and
			// gives 90.
			Assert.Equal(90, CyberExtension.GetDirDegree2(eye, new Vector3(-10, 0, 9)));
			Assert.Equal(180, CyberExtension.GetDirDegree2(eye, new Vector3(1, 0, 10)));
			Assert.Equal(0, CyberExtension.GetDirDegree2(eye, new Vector3(1, 0, -10)));
			Assert.Equal(270, CyberExtension.GetDirDegree2(eye, new Vector3(10, 0, -9)));
		}
		[Fact]
		public void Light0WaitsForBeginSceneAndLight1AppliesAtOnce(){
			Cyber3D cyber3D = new Cyber3D();
			cyber3D.BeginScene();
			using (Form form = new Form()){
				form.ClientSize = new Size(64, 48);
				Assert.True(cyber3D.Create(form, false, false));
				Device dev = cyber3D.device;
				cyber3D.SetLight0(LightType.Directional, Color.Red, Color.Red, Color.Blue, Color.Gray, new Vector3(0, -1, 0));
				Assert.False(dev.Lights[0].Enabled);
				cyber3D.SetLight1(LightType.Point, Color.Green, Color.Green, Color.Yellow, Color.Navy, new Vector3(1, 0, 0));
				Assert.Equal(Color.Yellow, dev.Lights[1].Diffuse);
				Assert.Equal(Color.Navy, dev.RenderState.Ambient);
				cyber3D.BeginScene(Color.Olive);
				// BeginScene applies light 0. Its third colour becomes the light's diffuse, the
				// first the material's and the last the ambient, replacing light 1's Navy.
				Assert.Equal(Color.Blue, dev.Lights[0].Diffuse);
				Assert.Equal(LightType.Directional, dev.Lights[0].Type);
				Assert.Equal(Color.Red, dev.Material.Diffuse);
				Assert.Equal(Color.Gray, dev.RenderState.Ambient);
				cyber3D.EndScene();
				// Compared as ARGB because Color equality also compares names.
				Assert.Equal(Color.Olive.ToArgb(), ((Bitmap)form.BackgroundImage).GetPixel(10, 10).ToArgb());
				cyber3D.Dispose();
			}
		}
		[Fact]
		public void TimerWorksOutFpsAgainAfterASecond(){
			CyberTimer timer = new CyberTimer();
			timer.Timer();
			timer.Timer();
			Assert.Equal(60, timer.fps);
			Thread.Sleep(1100);
			timer.Timer();
			// About a second later fps is worked out again and falls between 2 and 3; the last
			// frame time spans the sleep.
			Assert.InRange(timer.fps, 2.0f, 3.0f);
			Assert.InRange(timer.frameTime, 1.0f, 1.5f);
		}
	}
}
