/*
 * Checks sound and key input. The stub audio prints a play or stop line each time a clip starts or
 * stops, so the constructor swaps Console.Out for a StringWriter and Dispose restores it, and
 * tests compare that text. Test parallelism is switched off for the whole assembly, which keeps
 * one test's output out of another's.
 */
extern alias P002;
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CyberLibrary;
using Microsoft.DirectX.DirectInput;
using Xunit;
namespace CyberTests {
	public class SoundTests : IDisposable {
		private TextWriter console = Console.Out;
		private StringWriter output = new StringWriter();
		public SoundTests(){
			Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
			Console.SetOut(output);
		}
		public void Dispose(){
			Console.SetOut(console);
		}
		[Fact]
		public void Program002PlaysGoThenCut(){
			using (P002::Cyber.Cyber form = Program.Start(new P002::Cyber.Cyber())){
				Program.Frame(form);
				Program.Key(form, Keys.A, true);
				Program.Frame(form);
				Assert.Equal("", output.ToString());
				Program.Key(form, Keys.Space, true);
				Program.Frame(form);
				Program.Key(form, Keys.Space, false);
				Program.Key(form, Keys.Return, true);
				Program.Frame(form);
				// \r is removed so that Windows line ends compare equal.
				Assert.Equal("play Sound\\Go.wav\nplay Sound\\Cut.wav\n", output.ToString().Replace("\r", ""));
			}
		}
		[Fact]
		public void InputStatesFollowTheKey(){
			using (Form form = new Form()){
				CyberInput input = new CyberInput(form);
				int flag = CyberInput.FREE_KEY;
				// The first call finds the keyboard lost, acquires it and reports nothing.
				Program.Key(form, Keys.Up, true);
				Assert.False(input.GetInputState(Key.UpArrow, ref flag));
				Assert.Equal(CyberInput.FREE_KEY, flag);
				// The flag carries state between calls. It goes FREE, then PUSH and HOLD while the
				// key is down (returning true), then PULL on release and FREE again (returning
				// false).
				Assert.True(input.GetInputState(Key.UpArrow, ref flag));
				Assert.Equal(CyberInput.PUSH_KEY, flag);
				Assert.True(input.GetInputState(Key.UpArrow, ref flag));
				Assert.Equal(CyberInput.HOLD_KEY, flag);
				Program.Key(form, Keys.Up, false);
				Assert.False(input.GetInputState(Key.UpArrow, ref flag));
				Assert.Equal(CyberInput.PULL_KEY, flag);
				Assert.False(input.GetInputState(Key.UpArrow, ref flag));
				Assert.Equal(CyberInput.FREE_KEY, flag);
			}
		}
		private int Count(string line){
			// Counts lines equal to line, since each removed "line\n" drops one split part. For
			// example, "a\nb\na\n" gives 4 parts and "b\n" gives 2, so the count is 2. A looping
			// start prints "... loop" and does not match.
			return output.ToString().Split('\n').Length - output.ToString().Replace(line + "\n", "").Split('\n').Length;
		}
		[Fact]
		public void AudioLoopsUntilStoppedAndIsReplaced(){
			using (Form form = new Form()){
				CyberAudio audio = new CyberAudio(form);
				audio.LoadPlayAudio("Sound\\Cut.wav", true);
				Thread.Sleep(700);
				// 3 or 4 single plays in 700 ms show that the loop restarts the clip each time it
				// ends.
				Assert.InRange(Count("play Sound\\Cut.wav"), 3, 4);
				audio.Stop();
				Assert.Equal(1, Count("stop Sound\\Cut.wav"));
				Thread.Sleep(300);
				// No further plays follow a Stop.
				Assert.InRange(Count("play Sound\\Cut.wav"), 3, 4);
				audio.LoadPlayAudio("Sound\\Cut.wav", false);
				audio.LoadPlayAudio("Sound\\Go.wav", false);
				// Playing Go after Cut stops Cut first.
				Assert.Equal(2, Count("stop Sound\\Cut.wav"));
				Thread.Sleep(700);
				Assert.Equal(1, Count("play Sound\\Go.wav"));
				audio.Dispose();
			}
		}
	}
}
