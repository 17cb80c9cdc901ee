/*
 * Creates a Direct3D device on a window or full screen, sets render states and the camera, and
 * brackets each frame's drawing. Create must come first; device resets call OnResetDevice, which
 * puts the blend and alpha-test states back. SetLight0 only stores light 0's values, and each
 * BeginScene applies them after clearing the screen. EndScene presents the frame.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
namespace CyberLibrary {
	public class Cyber3D {
		public Device device;
		PresentParameters presentParams = new PresentParameters();
		private LightType lType;
		private Color mDiffuse;
		private Color mAmbient;
		private Color lDiffuse;
		private Color ambient;
		private Vector3 lDirection;
		public bool Create(Control owner, bool fullScreen, bool immediate){
			try{
				// Full screen uses a fixed 640x480 back buffer and hides the cursor; Dispose shows
				// it again.
				if (fullScreen == true){
					presentParams.BackBufferCount = 1;
					presentParams.BackBufferWidth = 640;
					presentParams.BackBufferHeight = 480;
					presentParams.BackBufferFormat = Format.A8R8G8B8;
					presentParams.Windowed = false;
					Cursor.Hide();
				}else{
					presentParams.Windowed = true;
				}
				presentParams.SwapEffect = SwapEffect.Discard;
				presentParams.EnableAutoDepthStencil = true;
				presentParams.AutoDepthStencilFormat = DepthFormat.D16;
				// Immediate presents without waiting for the vertical blank.
				presentParams.PresentationInterval = (immediate) ? PresentInterval.Immediate : PresentInterval.Default;
				device = new Device(0, DeviceType.Hardware, owner, 
					CreateFlags.SoftwareVertexProcessing, 
					new PresentParameters[] { presentParams });
				device.DeviceReset += new EventHandler(this.OnResetDevice);
				// It is called once directly so the states hold on the new device before any reset
				// happens.
				OnResetDevice(device, null);
			}catch (DirectXException){
				return false;
			}
			return true;
		}
		public void OnResetDevice(object sender, EventArgs e){
			Device dev = (Device)sender;
			dev.RenderState.ZBufferEnable = true;
			dev.RenderState.Ambient = Color.White;
			dev.RenderState.Lighting = true;
			dev.RenderState.AlphaBlendEnable = true;
			dev.RenderState.SourceBlend = Blend.SourceAlpha;
			dev.RenderState.DestinationBlend = Blend.InvSourceAlpha;
			// With the reference at 8 and GreaterEqual, pixels with alpha below 8 are not drawn at
			// all, while the rest are alpha-blended over what is behind.
			dev.RenderState.AlphaTestEnable = true;
			dev.RenderState.ReferenceAlpha = 8;
			dev.RenderState.AlphaFunction = Compare.GreaterEqual;
		}
		// カメラを設定する
		public void SetCamera(Vector3 eye, Vector3 dest){
			device.Transform.View = Matrix.LookAtLH(eye, dest, new Vector3(0.0f, 1.0f, 0.0f));
			// It uses a 45 degree field of view, the viewport's aspect (640x480 gives about 1.33),
			// and depth from 100 to 10000.
			device.Transform.Projection = Matrix.PerspectiveFovLH((float)(Math.PI / 4),
				(float)device.Viewport.Width / (float)device.Viewport.Height, 100, 10000);
		}
		private void SetLight(){
			Material mtrl = new Material();
			mtrl.Diffuse = mDiffuse;
			mtrl.Ambient = mAmbient;
			device.Material = mtrl;
			device.Lights[0].Type = lType;
			device.Lights[0].Diffuse = lDiffuse;
			device.Lights[0].Direction = lDirection;
			device.Lights[0].Enabled = true;
			device.RenderState.Ambient = ambient;
		}
		public void SetLight0(LightType type, Color dif, Color amb, Color dif2, Color amb2, Vector3 dir){
			lType = type;
			mDiffuse = dif;
			mAmbient = amb;
			lDiffuse = dif2;
			ambient = amb2;
			lDirection = dir;
		}
		/// <summary>
		/// This applies light 1 right away, but the material and ambient it sets are replaced by
		/// light 0's stored values at the next BeginScene.
		/// </summary>
		public void SetLight1(LightType type, Color dif, Color amb, Color dif2, Color amb2, Vector3 dir){
			Material mtrl = new Material();
			mtrl.Diffuse = dif;
			mtrl.Ambient = amb;
			device.Material = mtrl;
			device.Lights[1].Type = type;
			device.Lights[1].Diffuse = dif2;
			device.Lights[1].Direction = dir;
			device.Lights[1].Enabled = true;
			device.RenderState.Ambient = amb2;
		}
		public void BeginScene(){
			BeginScene(Color.Black);
		}
		public void BeginScene(Color color){
			if (device == null){
				return;
			}
			// It clears colour and depth to 1.0, the far plane, so each frame's depth test starts
			// fresh.
			device.Clear(ClearFlags.Target | ClearFlags.ZBuffer, color, 1.0f, 0);
			device.BeginScene();
			SetLight();
		}
		public void EndScene(){
			device.EndScene();
			device.Present();
		}
		public void Dispose(){
			if (device != null){
				device.Dispose();
			}
			Cursor.Show();
		}
	}
}
