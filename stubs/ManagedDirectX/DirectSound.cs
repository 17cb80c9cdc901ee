// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.DirectSound and AudioVideoPlayback). There is
// no sound card: a clip is a WAV file's length, and starting or stopping it prints a line.
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
namespace Microsoft.DirectX {
	internal class WaveClip {
		private string fileName;
		private TimeSpan length;
		private DateTime end = DateTime.MinValue;
		// Reads the RIFF/WAVE header: the byte rate from "fmt " and the size of "data".
		public WaveClip(string fileName){
			this.fileName = fileName;
			using (BinaryReader br = new BinaryReader(new FileStream(fileName, FileMode.Open, FileAccess.Read))){
				Func<string> id = () => Encoding.ASCII.GetString(br.ReadBytes(4));
				if (id() != "RIFF" || br.ReadInt32() == 0 || id() != "WAVE"){
					throw new DirectXException(fileName + " is no WAV file");
				}
				int byteRate = 0;
				for (;;){
					string chunk = id();
					int size = br.ReadInt32();
					if (chunk == "data" && byteRate > 0){
						length = TimeSpan.FromSeconds((double)size / byteRate);
						break;
					}
					long next = br.BaseStream.Position + size + (size & 1);
					if (chunk == "fmt "){
						br.ReadInt64();		// format tag, channels and sample rate
						byteRate = br.ReadInt32();
					}
					br.BaseStream.Position = next;
				}
			}
		}
		public TimeSpan Length {
			get { return length; }
		}
		public bool Playing {
			get { return DateTime.Now < end; }
		}
		public void Start(bool loop){
			end = loop ? DateTime.MaxValue : DateTime.Now + length;
			Console.WriteLine("play " + fileName + (loop ? " loop" : ""));
		}
		public void Stop(){
			end = DateTime.MinValue;
			Console.WriteLine("stop " + fileName);
		}
	}
}
namespace Microsoft.DirectX.DirectSound {
	public enum CooperativeLevel { Normal }
	[Flags] public enum BufferPlayFlags { Default = 0, Looping = 1 }
	public class Device : IDisposable {
		public void SetCooperativeLevel(Control owner, CooperativeLevel level){
		}
		public void Dispose(){
		}
	}
	public class SecondaryBuffer : IDisposable {
		private WaveClip clip;
		public SecondaryBuffer(string fileName, Device parent){
			clip = new WaveClip(fileName);
		}
		// A Play while the buffer still plays changes nothing.
		public void Play(int priority, BufferPlayFlags flags){
			if (!clip.Playing){
				clip.Start((flags & BufferPlayFlags.Looping) != 0);
			}
		}
		public void Stop(){
			if (clip.Playing){
				clip.Stop();
			}
		}
		public void Dispose(){
			Stop();
		}
	}
}
namespace Microsoft.DirectX.AudioVideoPlayback {
	public class Audio : IDisposable {
		public event EventHandler Ending;
		private WaveClip clip;
		private System.Threading.Timer timer;
		public Audio(string fileName){
			clip = new WaveClip(fileName);
		}
		// Ending is raised once the clip's length has passed.
		public void Play(){
			lock (this){
				Stop();
				clip.Start(false);
				System.Threading.Timer t = null;
				t = new System.Threading.Timer(delegate {
					lock (this){
						if (timer != t){
							return;
						}
						timer.Dispose();
						timer = null;
					}
					if (Ending != null){
						Ending(this, EventArgs.Empty);
					}
				}, null, clip.Length, TimeSpan.FromMilliseconds(-1));
				timer = t;
			}
		}
		public void Stop(){
			lock (this){
				if (timer != null){
					timer.Dispose();
					timer = null;
					clip.Stop();
				}
			}
		}
		public void Dispose(){
			Stop();
		}
	}
}
