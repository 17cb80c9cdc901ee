/*
 * Holds up to 32 DirectSound buffers loaded from files, addressed by the index that LoadSound
 * returns.
 */
using Microsoft.DirectX.DirectSound;
using MS = System.Windows.Forms;
using System.Windows.Forms;
namespace CyberLibrary {
	public class CyberSound {
		private const int SOUND_LENGTH = 32;
		private SecondaryBuffer[] buffer = null;
		private Device device = null;
		private int soundNumber = -1;
		public CyberSound(Control owner){
			device = new Device();
			device.SetCooperativeLevel(owner, Microsoft.DirectX.DirectSound.CooperativeLevel.Normal);
			buffer = new SecondaryBuffer[SOUND_LENGTH];
		}
		/// <summary>
		/// Indices are handed out in load order from 0. Past 32 loads it shows a message and
		/// returns 0, the index of the first sound, without loading the file.
		/// </summary>
		public int LoadSound(string fileName){
			soundNumber++;
			if (soundNumber >= SOUND_LENGTH) {
				MS.MessageBox.Show("サウンドの数が上限を超えました");
				return 0;
			}
			buffer[soundNumber] = new SecondaryBuffer(fileName, device);
			return soundNumber;
		}
		public void Play(int number, bool loop) {
			if (buffer[number] != null)
				buffer[number].Play(0, loop ? BufferPlayFlags.Looping : BufferPlayFlags.Default);
		}
		public void Stop(int number){
			if (buffer[number] != null){
				buffer[number].Stop();
			}
		}
		public void Dispose() {
			if (device != null) {
				device.Dispose();
			}
			foreach (SecondaryBuffer buf in buffer){
				if (buf != null)
					buf.Dispose();
			}
		}
	}
}
