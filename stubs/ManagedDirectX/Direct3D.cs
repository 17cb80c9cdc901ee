// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.Direct3D). No 3D renderer: the device keeps
// what it is given and a back buffer that Clear fills, Font draws text into and Present shows.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
namespace Microsoft.DirectX.Direct3D {
	public enum DeviceType { Hardware }
	public enum CreateFlags { SoftwareVertexProcessing }
	public enum Format { A8R8G8B8 }
	public enum SwapEffect { Discard }
	public enum DepthFormat { D16 }
	public enum PresentInterval { Default, Immediate }
	[Flags] public enum ClearFlags { Target = 1, ZBuffer = 2 }
	public enum Blend { SourceAlpha, InvSourceAlpha }
	public enum Compare { GreaterEqual }
	public enum LightType { Point, Directional }
	public enum MeshFlags { SystemMemory }
	public enum DrawTextFormat { None }
	public class PresentParameters {
		public int BackBufferCount, BackBufferWidth, BackBufferHeight;
		public Format BackBufferFormat;
		public bool Windowed, EnableAutoDepthStencil;
		public SwapEffect SwapEffect;
		public DepthFormat AutoDepthStencilFormat;
		public PresentInterval PresentationInterval;
	}
	public class RenderStates {
		public bool ZBufferEnable, Lighting, AlphaBlendEnable, AlphaTestEnable;
		public Color Ambient;
		public Blend SourceBlend, DestinationBlend;
		public int ReferenceAlpha;
		public Compare AlphaFunction;
	}
	public class Transforms {
		public Matrix World = Matrix.Identity, View = Matrix.Identity, Projection = Matrix.Identity;
	}
	public struct Viewport {
		public int Width, Height;
	}
	public class Light {
		public LightType Type;
		public Color Diffuse;
		public Vector3 Direction;
		public bool Enabled;
	}
	public struct Material {
		public Color Diffuse, Ambient;
	}
	public struct ExtendedMaterial {
		public Material Material3D;
		public string TextureFilename;
	}
	public class Device : IDisposable {
		public event EventHandler DeviceReset;
		public RenderStates RenderState = new RenderStates();
		public Transforms Transform = new Transforms();
		public Material Material;
		public Light[] Lights = { new Light(), new Light(), new Light(), new Light(),
			new Light(), new Light(), new Light(), new Light() };
		private Control owner;
		internal Bitmap backBuffer;
		public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags,
			params PresentParameters[] presentationParameters){
			owner = renderWindow;
			// Mono would scale the form by its own font against the programs' AutoScaleBaseSize,
			// which was taken from a Windows font; the window keeps the size the code gives.
			if (owner is Form){
				((Form)owner).AutoScale = false;
			}
			PresentParameters p = presentationParameters[0];
			Size size = (p.BackBufferWidth > 0 && p.BackBufferHeight > 0)
				? new Size(p.BackBufferWidth, p.BackBufferHeight) : renderWindow.ClientSize;
			backBuffer = new Bitmap(size.Width, size.Height);
		}
		public Viewport Viewport {
			get { return new Viewport { Width = backBuffer.Width, Height = backBuffer.Height }; }
		}
		/// <summary>
		/// Only the colour target is filled and zdepth and stencil are ignored, since there is no
		/// depth buffer; Direct3D also clears the z-buffer for ClearFlags.ZBuffer.
		/// </summary>
		public void Clear(ClearFlags flags, Color color, float zdepth, int stencil){
			if ((flags & ClearFlags.Target) != 0){
				using (Graphics g = Graphics.FromImage(backBuffer)){
					g.Clear(color);
				}
			}
		}
		/// <summary>
		/// Empty here, unlike Direct3D, where BeginScene and EndScene bracket the drawing of a
		/// scene.
		/// </summary>
		public void BeginScene(){
		}
		public void EndScene(){
		}
		// Shows the back buffer; as the window's BackgroundImage it also stays for repaints.
		public void Present(){
			if (owner.BackgroundImage != backBuffer){
				owner.BackgroundImage = backBuffer;
			}
			using (Graphics g = owner.CreateGraphics()){
				g.DrawImageUnscaled(backBuffer, 0, 0);
			}
		}
		public void SetTexture(int stage, Texture texture){
		}
		public void Dispose(){
		}
	}
	public class Texture : IDisposable {
		public void Dispose(){
		}
	}
	public class TextureLoader {
		// Checks that the file is an image; nothing samples textures here.
		public static Texture FromFile(Device device, string srcFile){
			using (FileStream fs = new FileStream(srcFile, FileMode.Open, FileAccess.Read)){
				Image.FromStream(fs).Dispose();
			}
			return new Texture();
		}
	}
	public struct IntersectInformation {
		public float Dist;
	}
	public class Geometry {
		public static float DegreeToRadian(float degree){
			return (float)(degree * Math.PI / 180);
		}
		public static float RadianToDegree(float radian){
			return (float)(radian * 180 / Math.PI);
		}
	}
	public class Sprite {
	}
	public class Font : IDisposable {
		private Device device;
		private System.Drawing.Font font;
		public Font(Device device, System.Drawing.Font font){
			this.device = device;
			this.font = font;
		}
		/// <summary>
		/// The sprite and format arguments are ignored, whereas Direct3D's DrawText honours the
		/// format flags.
		/// </summary>
		public void DrawText(Sprite sprite, string text, Rectangle rect, DrawTextFormat format, Color color){
			using (Graphics g = Graphics.FromImage(device.backBuffer))
			using (Brush brush = new SolidBrush(color)){
				g.DrawString(text, font, brush, rect);
			}
		}
		public void Dispose(){
		}
	}
}
