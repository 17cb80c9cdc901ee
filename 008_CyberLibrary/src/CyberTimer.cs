/*
 * Call Timer once per frame: frameTime becomes the seconds since the previous call, and fps is
 * refreshed about once a second.
 */
using System;
namespace CyberLibrary {
	public class CyberTimer {
		public float frameTime;					// フレームレートの逆数
		public float fps;						// フレームレート
		private DateTime beginTime;			// 計測開始時刻
		private DateTime preTime;				// 1フレーム前の時刻
		private int frameCount;					// フレームレートカウント用
		public CyberTimer() {
			fps = 60;
			frameTime = 1 / fps;
			frameCount = 0;
			beginTime = DateTime.Now;
			preTime = DateTime.Now;
		}
		// タイマー処理
		public void Timer() {
			// フレームレートをカウント
			frameCount++;
			//現在時刻
			DateTime now = DateTime.Now;
			//1秒経過したか
			TimeSpan ts1 = now - beginTime;
			if (ts1.TotalSeconds >= 1){
				//フレームレートを再計測
				fps = (float)(frameCount / ts1.TotalSeconds);
				//フレームレート測定開始時間を更新
				beginTime = now;
				//フレームカウントを初期化
				frameCount = 0;
			}
			// 1フレームの時間を計測
			TimeSpan ts2 = now - preTime;
			frameTime = (float)(ts2.TotalSeconds);
			preTime = now;
		}
	}
}
