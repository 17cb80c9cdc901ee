/*
 * Plays one audio file at a time with AudioVideoPlayback, holding a DirectSound device set to the
 * normal cooperative level.
 */
using System;
using Microsoft.DirectX.AudioVideoPlayback;
using Microsoft.DirectX.DirectSound;
using System.Windows.Forms;
namespace CyberLibrary {
	public class CyberAudio {
		Device device = null;
		Audio audio = null;
		public CyberAudio( System.Windows.Forms.Control owner ) {
			device = new Device();
			device.SetCooperativeLevel( owner, CooperativeLevel.Normal );
		}
		/// <summary>
		/// Any clip already held is stopped and disposed before the new file is opened.
		/// </summary>
		public void LoadPlayAudio(string fileName, bool loop){
			Stop();
			if (audio != null){
				audio.Dispose();
			}
			audio = new Audio(fileName);
			if (loop == true){
				// When the clip ends, ClipEnded plays it again, which gives the loop.
				audio.Ending += new EventHandler(ClipEnded);
			}
			Play();
		}
		private void ClipEnded(object sender, EventArgs e){
			Play();
		}
		public void Play(){
			if (audio != null){
				audio.Stop();
				audio.Play();
			}
		}
		public void Stop(){
			if (audio != null){
				audio.Stop();
			}
		}
		public void Dispose(){
			if (device != null){
				device.Dispose();
			}
			if (audio != null){
				audio.Dispose();
			}
		}
	}
}
