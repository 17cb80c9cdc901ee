using System;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
namespace CyberLibrary {
	public class CyberExtension {
		public CyberExtension() {
		}
		// 目標物の方向を求める
		public static float GetDirRadian(Vector3 eye, Vector3 dest){
			float direction;
			Vector3 temp = Vector3.Subtract(eye, dest);
			// Angle from dest toward eye in the XZ plane; the sign of X picks which half-plane
			// offset (plus or minus pi/2) applies; X of 0 goes with the positive side.
			if (temp.X >= 0){
				direction = (float)(-Math.Atan((temp.Z) / (temp.X)) + (Math.PI / 2.0f));
			}else{
				direction = (float)(-Math.Atan((temp.Z) / (temp.X)) - (Math.PI / 2.0f));
			}
			return direction;
		}
		// 向いている方向を角度で返す(0-359度 上が0度)
		public static float GetDirDegree(Vector3 eye, Vector3 dest){
			float degree = Geometry.RadianToDegree(GetDirRadian(eye, dest));
			// Wraps the result into the range 0 to under 360, e.g. -90 becomes 270.
			if (degree < 0){
				degree += 360;
			}
			if (degree >= 360){
				degree -= 360;
			}
			return degree;
		}
		// 向いている方向を角度で返す(0, 90, 180, 270度のみ)
		public static float GetDirDegree2(Vector3 eye, Vector3 dest){
			float degree = GetDirDegree(eye, dest);
			if (degree < 0){
				degree += 360;
			}
			if (degree >= 360){
				degree -= 360;
			}
			if (degree < 45){
				return 0;
			}else if(degree < 135){
				return 90;
			}else if(degree < 225){
				return 180;
			}else if (degree < 315){
				return 270;
			}else{
				return 0;
			}
		}
	}
}
