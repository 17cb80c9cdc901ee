/*
 * A single mesh of a character, holding its materials, its textures, and one matrix per animation
 * frame. Character sets transform before Draw, which uses it as the world matrix. Copy shares the
 * mesh, materials and textures of another model. PickRayFromPos and GetScreenPosition relate this
 * mesh to screen pixels through the device's view and projection.
 */
using System;
using System.Drawing;
using System.IO;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
namespace CyberLibrary {
	// Charaクラスのモデル用クラス
	public class Model {
		public Mesh mesh;								// メッシュ
		private Material[] meshMaterials;				// メッシュのマテリアル
		private Texture[] meshTextures;					// メッシュのテクスチャ
		public Matrix[] animation;						// アニメーション
		public Matrix transform;						// ワールド変換行列(描画処理で使用)
		public Vector3 move, rotate, scale;				// ワールド変換用
		public bool flag;								// 当たり判定((キャラ用)
		public float count;								// カウンタ(キャラ用)
		public int energy;								// エネルギー
		public int maxEnergy;							// 最大エネルギー
		public int type;								// モーション指定番号
		/// <summary>
		/// Init leaves the animation matrices untouched.
		/// </summary>
		public void Init(){						// 初期化
			mesh = null;
			meshMaterials = null;
			meshTextures = null;
			transform = Matrix.Identity;
			flag = true;
			count = 0;
		}
		// Xファイルを読み込む
		public bool LoadMesh(Device dev, string dirName, string fileName){
			try{
				ExtendedMaterial[] mtrls;
				// If loading throws, the method returns false and the earlier mesh is kept.
				Mesh loaded = Mesh.FromFile(dirName + fileName, MeshFlags.SystemMemory,
					dev, out mtrls);
				// A mesh loaded before is released once the new one has loaded.
				if (mesh != null){
					mesh.Dispose();
				}
				mesh = loaded;
				// Materials and textures are read only when the texture array is empty, that is,
				// on first load or after Init or Dispose; otherwise the old ones stay.
				if (meshTextures == null){
					meshTextures = new Texture[mtrls.Length];
					meshMaterials = new Material[mtrls.Length];
					for (int i = 0; i < mtrls.Length; i++){
						meshMaterials[i] = mtrls[i].Material3D;
						// Ambient is set to the diffuse colour, so ambient light tints each subset
						// by its own colour.
						meshMaterials[i].Ambient = meshMaterials[i].Diffuse;
						if (mtrls[i].TextureFilename != null){
							meshTextures[i] = TextureLoader.FromFile(dev, dirName + mtrls[i].TextureFilename);
						}
					}
				}
				return true;
			}catch{
				return false;
			}
		}
		// アニメーションを読み込む
		/// <summary>
		/// Reads one line per frame, each holding 16 comma-separated values in row order M11 to
		/// M44; animation must already be sized.
		/// </summary>
		public void LoadAnimation(StreamReader sr){
			for (int i = 0; i < animation.Length; i++){
				string[] temp;
				temp = sr.ReadLine().Split(new char[1] { ',' });
				animation[i].M11 = Convert.ToSingle(temp[0]);	animation[i].M12 = Convert.ToSingle(temp[1]);
				animation[i].M13 = Convert.ToSingle(temp[2]);	animation[i].M14 = Convert.ToSingle(temp[3]);
				animation[i].M21 = Convert.ToSingle(temp[4]);	animation[i].M22 = Convert.ToSingle(temp[5]);
				animation[i].M23 = Convert.ToSingle(temp[6]);	animation[i].M24 = Convert.ToSingle(temp[7]);
				animation[i].M31 = Convert.ToSingle(temp[8]);	animation[i].M32 = Convert.ToSingle(temp[9]);
				animation[i].M33 = Convert.ToSingle(temp[10]);	animation[i].M34 = Convert.ToSingle(temp[11]);
				animation[i].M41 = Convert.ToSingle(temp[12]);	animation[i].M42 = Convert.ToSingle(temp[13]);
				animation[i].M43 = Convert.ToSingle(temp[14]);	animation[i].M44 = Convert.ToSingle(temp[15]);
			}
		}
		// 描画処理
		public void Draw(Device dev){
			dev.Transform.World = transform;
			// Subset i is drawn with material i and texture i; a null entry leaves texture stage 0
			// with no texture.
			for (int i = 0; i < meshMaterials.Length; i++){
				dev.Material = meshMaterials[i];
				dev.SetTexture(0, meshTextures[i]);
				mesh.DrawSubset(i);
			}
		}
		// モデルをコピーする
		public void Copy(Model model){
			// The mesh, material and texture arrays are shared, not duplicated. The frame matrices
			// are copied one by one into this model's array, which must already be at least as
			// long as the source's.
			mesh = model.mesh;
			meshMaterials = model.meshMaterials;
			meshTextures = model.meshTextures;
			if (model.animation == null){
				return;
			}
			for (int i = 0; i < model.animation.Length; i++){
				animation[i] = model.animation[i];
			}
		}
		// 座標を返す
		public Vector3 GetPos(){
			return new Vector3(transform.M41, transform.M42, transform.M43);
		}
		// 画面位置を返す
		public Point GetScreenPosition(Device dev){
			// This starts from the device's current world matrix, not this model's transform, so
			// it gives where the origin of the last drawn world lands on screen.
			Vector4 temp = Vector3.Transform(new Vector3(0, 0, 0), dev.Transform.World);
			temp = Vector4.Transform(temp, dev.Transform.View);
			temp = Vector4.Transform(temp, dev.Transform.Projection);
			Size size = new Size(dev.Viewport.Width / 2, dev.Viewport.Height / 2);
			return new Point((int)(temp.X / temp.W * size.Width) + size.Width,
				(int)(-(temp.Y / temp.W * size.Height)) + size.Height);
		}
		// ピック処理
		public bool PickRayFromPos(Device dev,int x,int y){
			// A pixel becomes a view-space direction at depth 1; for example, the viewport's
			// centre gives X and Y of 0, the straight-ahead ray.
			Vector3 pos = new Vector3( (2.0f*x/dev.Viewport.Width-1.0f)/dev.Transform.Projection.M11,
				                               -(2.0f*y/dev.Viewport.Height-1.0f)/dev.Transform.Projection.M22 ,
				                                1);//ビューポート座標からビュー座標(プロジェクション上に投影された座標)を割り出す
			Matrix m = transform * dev.Transform.View;//ワールド行列とビュー行列を掛けて完全なビュー行列を作成
			float d = 0;
			// Inverting world times view brings the ray into the mesh's own coordinates, which is
			// the space Mesh.Intersect tests in.
			Matrix inv = Matrix.Invert(ref d, m);//ビューからワールド座標に座標変換する行列を作成

			Vector3 Ray = new Vector3(pos.X * inv.M11 + pos.Y * inv.M21 + pos.Z * inv.M31,
				                             pos.X * inv.M12 + pos.Y * inv.M22 + pos.Z * inv.M32,
				                             pos.X * inv.M13 + pos.Y * inv.M23 + pos.Z * inv.M33);//ビューポートからワールド座標に変換した結果のベクトルを取得
			Vector3 Start = new Vector3(inv.M41, inv.M42, inv.M43);//カメラの座標を取得

			IntersectInformation inter;
			return mesh.Intersect(Start, Ray, out inter);//当たり判定をとりたい…略…
		}
		// 解放処理
		public void Dispose(){
			if (mesh != null){
				mesh.Dispose();
			}
			if (meshTextures == null){
				return;
			}
			foreach (Texture tex in meshTextures){
				if (tex != null){
					tex.Dispose();
				}
			}
			// Setting the array to null makes a later LoadMesh read materials and textures again.
			meshTextures = null;
		}
	}
}
