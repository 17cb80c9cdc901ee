// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX): the vector and matrix math, for real.
// Matrices are Direct3D's row-vector, left-handed ones: a point times the matrix.
using System;
namespace Microsoft.DirectX {
	public class DirectXException : Exception {
		public DirectXException(string message) : base(message) {
		}
	}
	public struct Vector3 {
		public float X, Y, Z;
		public Vector3(float x, float y, float z){
			X = x; Y = y; Z = z;
		}
		public static Vector3 Subtract(Vector3 a, Vector3 b){
			return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		}
		public static Vector4 Transform(Vector3 v, Matrix m){
			return Vector4.Transform(new Vector4(v.X, v.Y, v.Z, 1), m);
		}
	}
	public struct Vector4 {
		public float X, Y, Z, W;
		public Vector4(float x, float y, float z, float w){
			X = x; Y = y; Z = z; W = w;
		}
		public static Vector4 Transform(Vector4 v, Matrix m){
			float[] a = m.ToArray();
			float[] r = new float[4];
			for (int c = 0; c < 4; c++){
				r[c] = v.X * a[c] + v.Y * a[4 + c] + v.Z * a[8 + c] + v.W * a[12 + c];
			}
			return new Vector4(r[0], r[1], r[2], r[3]);
		}
	}
	public struct Matrix {
		public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;
		internal float[] ToArray(){
			return new float[] { M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44 };
		}
		internal static Matrix FromArray(float[] a){
			Matrix m;
			m.M11 = a[0]; m.M12 = a[1]; m.M13 = a[2]; m.M14 = a[3];
			m.M21 = a[4]; m.M22 = a[5]; m.M23 = a[6]; m.M24 = a[7];
			m.M31 = a[8]; m.M32 = a[9]; m.M33 = a[10]; m.M34 = a[11];
			m.M41 = a[12]; m.M42 = a[13]; m.M43 = a[14]; m.M44 = a[15];
			return m;
		}
		public static Matrix Identity {
			get { return FromArray(new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }); }
		}
		public static Matrix Translation(float x, float y, float z){
			Matrix m = Identity;
			m.M41 = x; m.M42 = y; m.M43 = z;
			return m;
		}
		public static Matrix Translation(Vector3 v){
			return Translation(v.X, v.Y, v.Z);
		}
		public static Matrix RotationY(float angle){
			Matrix m = Identity;
			float c = (float)Math.Cos(angle), s = (float)Math.Sin(angle);
			m.M11 = c; m.M13 = -s; m.M31 = s; m.M33 = c;
			return m;
		}
		public static Matrix LookAtLH(Vector3 eye, Vector3 at, Vector3 up){
			Vector3 z = Normalize(Vector3.Subtract(at, eye));
			Vector3 x = Normalize(Cross(up, z));
			Vector3 y = Cross(z, x);
			return FromArray(new float[] { x.X, y.X, z.X, 0, x.Y, y.Y, z.Y, 0, x.Z, y.Z, z.Z, 0,
				-Dot(x, eye), -Dot(y, eye), -Dot(z, eye), 1 });
		}
		public static Matrix PerspectiveFovLH(float fieldOfViewY, float aspectRatio, float znear, float zfar){
			float h = 1 / (float)Math.Tan(fieldOfViewY / 2);
			float q = zfar / (zfar - znear);
			return FromArray(new float[] { h / aspectRatio, 0, 0, 0, 0, h, 0, 0, 0, 0, q, 1, 0, 0, -znear * q, 0 });
		}
		public static Matrix operator *(Matrix left, Matrix right){
			float[] a = left.ToArray(), b = right.ToArray(), r = new float[16];
			for (int i = 0; i < 16; i++){
				for (int k = 0; k < 4; k++){
					r[i] += a[i / 4 * 4 + k] * b[k * 4 + i % 4];
				}
			}
			return FromArray(r);
		}
		// Gauss-Jordan elimination; a singular matrix gives determinant 0 and is returned as is.
		public static Matrix Invert(ref float determinant, Matrix source){
			float[] a = source.ToArray(), r = Identity.ToArray();
			determinant = 1;
			for (int c = 0; c < 4; c++){
				int p = c;
				for (int i = c + 1; i < 4; i++){
					if (Math.Abs(a[i * 4 + c]) > Math.Abs(a[p * 4 + c])) p = i;
				}
				if (a[p * 4 + c] == 0){
					determinant = 0;
					return source;
				}
				if (p != c){
					determinant = -determinant;
					for (int k = 0; k < 4; k++){
						Swap(a, p * 4 + k, c * 4 + k);
						Swap(r, p * 4 + k, c * 4 + k);
					}
				}
				float d = a[c * 4 + c];
				determinant *= d;
				for (int k = 0; k < 4; k++){
					a[c * 4 + k] /= d;
					r[c * 4 + k] /= d;
				}
				for (int i = 0; i < 4; i++){
					float f = a[i * 4 + c];
					if (i == c || f == 0) continue;
					for (int k = 0; k < 4; k++){
						a[i * 4 + k] -= f * a[c * 4 + k];
						r[i * 4 + k] -= f * r[c * 4 + k];
					}
				}
			}
			return FromArray(r);
		}
		private static void Swap(float[] a, int i, int j){
			float t = a[i]; a[i] = a[j]; a[j] = t;
		}
		internal static Vector3 Cross(Vector3 a, Vector3 b){
			return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
		}
		internal static float Dot(Vector3 a, Vector3 b){
			return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
		}
		private static Vector3 Normalize(Vector3 v){
			float l = (float)Math.Sqrt(Dot(v, v));
			return new Vector3(v.X / l, v.Y / l, v.Z / l);
		}
	}
}
