/*
 * Loads a character made of several meshes, each with its own per-frame matrices, and plays a
 * frame range over them. LoadC3DFile builds the Model array, and SetAnimation picks the range,
 * speed and looping, clamped to the first model's frame count. Each Draw call advances frame, then
 * draws every model with its frame matrix multiplied by the shared transform, which the caller
 * sets beforehand. Copy gives a character that shares another's meshes and textures but owns its
 * animation arrays.
 */
using System;
using System.Drawing;
using System.IO;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
namespace CyberLibrary {
	// キャラクター用クラス
	public class Character {
		private const float ONE_SECOND = 60;
		private Model[] models;				// 複数のモデルを保持する配列
		public Matrix transform;			// ワールド変換行列(描画処理で使用)
		public Vector3 move, rotate, scale;	// ワールド変換用
		public int energy;					// エネルギー
		public int maxEnergy;				// 最大エネルギー
		public float frame;					// フレーム位置保存用
		private float begin,end,speed;		// 開始フレーム,終了フレーム,速度
		private bool loop;					// ループフラグ
		public float distance;				// 距離
		public bool flag;					// 当たり判定（キャラ用）
		public float count;					// カウンタ(キャラ用)
		public int type;					// モーション指定番号
		/// <summary>
		/// The text file holds the model count, then the frame count, then for each model a mesh
		/// file name followed by one matrix line per frame. Mesh and texture paths are taken
		/// relative to dirName.
		/// </summary>
		public void LoadC3DFile(Device dev, string dirName, string fileName){
			StreamReader sr = File.OpenText(dirName + fileName);
			// The file is closed even when a line fails to read.
			try{
				int i;
				int modelCount = Convert.ToInt16(sr.ReadLine());		// Xファイルの数
				models = new Model[modelCount];
				for (i = 0; i < modelCount; i++){
					models[i] = new Model();
				}
				int frameCount = Convert.ToInt16(sr.ReadLine());		// アニメーション数
				// This sets the last frame as the end of the range; begin stays as it was, and
				// speed is zero until SetAnimation sets it.
				end = frameCount - 1;
				foreach (Model model in models){
					model.LoadMesh(dev, dirName, sr.ReadLine());
					model.animation = new Matrix[frameCount];
					model.LoadAnimation(sr);
				}
			}finally{
				sr.Close();
			}
		}
		// アニメーション設定関数
		public void SetAnimation(float _begin, float _end, float _speed, bool _loop){
			// Both ends are clamped to 0 through the last frame of the first model, so with 30
			// frames, SetAnimation(-5, 40, 1, true) gives begin 0 and end 29.
			if (_begin < 0){
				_begin = 0;
			}
			if (models.Length >= 1){
				if ((int)_begin >= models[0].animation.Length){
					_begin = models[0].animation.Length - 1;
				}
			}
			frame = begin = _begin;
			if (_end < 0){
				_end = 0;
			}
			if (models.Length >= 1){
				if ((int)_end >= models[0].animation.Length){
					_end = models[0].animation.Length - 1;
				}
			}
			end = _end;
			speed = _speed;
			loop = _loop;
		}
		// 描画処理
		public void Draw(Device dev){
			// With begin 0, end 9, speed 1 and frame 9, temp is 10, which is past end, so frame
			// goes back to 0 when looping and stays at 9 otherwise.
			float temp = frame + speed;
			if ((models.Length >= 1 && (int)temp >= models[0].animation.Length) 
				|| (int)temp > end){
				if (loop == true){
					frame = begin;
				}else{
					frame = end;
				}
			}else{
				frame = temp;
			}
			foreach (Model model in models){
				model.transform = model.animation[(int)frame] * transform;
				model.Draw(dev);
			}
		}
		public void Draw(Device dev, float frameTime){
			// frameTime is in seconds, so at 60 fps (frameTime about 1/60) each call advances by
			// speed, and at 30 fps by twice speed.
			float temp = frame + frameTime * ONE_SECOND * speed;
			if ((models.Length >= 1 && (int)temp >= models[0].animation.Length) 
				|| (int)temp > end){
				if (loop == true){
					frame = begin;
				}else{
					frame = end;
				}
			}else{
				frame = temp;
			}
			foreach (Model model in models){
				model.transform = model.animation[(int)frame] * transform;
				model.Draw(dev);
			}
		}
		// キャラクターをコピーする
		public void Copy(Character character){
			// The frame count comes from the source's first model, and each model gets a new array
			// of that size before Model.Copy fills it.
			if (character.models.Length <= 0){
				return;
			}
			models = new Model[character.models.Length];
			for (int i = 0; i < models.Length; i++){
				models[i] = new Model();
			}
			int frameCount = character.models[0].animation.Length;
			end = frameCount - 1;
			for (int i = 0; i < models.Length; i++){
				models[i].animation = new Matrix[frameCount];
				models[i].Copy(character.models[i]);
			}
		}
		// 座標を返す
		public Vector3 GetPos(){
			return new Vector3(transform.M41, transform.M42, transform.M43);
		}
		// 画面位置を返す
		public Point GetScreenPosition(Device dev) {
			Vector4 temp = Vector3.Transform(GetPos(), Matrix.Identity);
			temp = Vector4.Transform(temp, dev.Transform.View);
			temp = Vector4.Transform(temp, dev.Transform.Projection);
			Size size = new Size(dev.Viewport.Width / 2, dev.Viewport.Height / 2);
			
			// The projected point is divided by W and mapped from -1..1 to pixels, with Y flipped;
			// on a 640-wide viewport, X of 0.5 becomes 0.5*320+320 = 480.
			return new Point((int)(temp.X / temp.W * size.Width) + size.Width,
				(int)(-(temp.Y / temp.W * size.Height)) + size.Height);
		}
		//ModelXの入れ替え
		public void ChangeModel(Device dev, int num, string dirName, string fileName){
			// Init clears the texture array, so LoadMesh also reloads materials and textures from
			// the new file; the animation matrices stay as they were.
			models[num].Dispose();
			models[num].Init();
			models[num].LoadMesh(dev, dirName, fileName);
		}
		// ピック処理
		public bool PickRayFromPos(Device dev,int x,int y){
			for (int i = 0; i < models.Length; i++){//キャラクターの各モデルでレイピック処理をし結果を返す
				if (models[i].PickRayFromPos(dev,x,y)){
					return true;
				}
			}
			return false;
		}
		// 解放処理
		public void Dispose(){
			if (models == null){
				return;
			}
			foreach (Model model in models){
				model.Dispose();
			}
		}
	}
}
