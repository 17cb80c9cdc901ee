// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX.DirectInput): a keyboard that hears its
// owner's KeyDown and KeyUp events.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace Microsoft.DirectX.DirectInput {
	/// <summary>
	/// Values are WinForms Keys codes, unlike DirectInput's scan codes.
	/// </summary>
	public enum Key { Return = Keys.Return, Space = Keys.Space, LeftArrow = Keys.Left,
		UpArrow = Keys.Up, RightArrow = Keys.Right, DownArrow = Keys.Down }
	public enum DeviceDataFormat { Keyboard }
	[Flags] public enum CooperativeLevelFlags { Foreground = 1, NonExclusive = 2 }
	public class SystemGuid {
		/// <summary>
		/// A new random GUID each run, where DirectInput's keyboard GUID is fixed; the Device
		/// constructor ignores it.
		/// </summary>
		public static readonly Guid Keyboard = Guid.NewGuid();
	}
	public class InputException : DirectXException {
		public InputException(string message) : base(message) {
		}
	}
	public class InputLostException : InputException {
		public InputLostException() : base("The device is not acquired.") {
		}
	}
	public class OtherApplicationHasPriorityException : InputException {
		public OtherApplicationHasPriorityException() : base("Another application has priority.") {
		}
	}
	public class KeyboardState {
		private HashSet<Keys> keys;
		internal KeyboardState(HashSet<Keys> held){
			keys = new HashSet<Keys>(held);
		}
		public bool this[Key key] {
			get { return keys.Contains((Keys)key); }
		}
	}
	public class Device {
		private HashSet<Keys> held = new HashSet<Keys>();
		private bool acquired;
		public Device(Guid deviceGuid){
		}
		public void SetDataFormat(DeviceDataFormat df){
		}
		public void SetCooperativeLevel(Control parent, CooperativeLevelFlags flags){
			parent.KeyDown += delegate(object sender, KeyEventArgs e) { held.Add(e.KeyCode); };
			parent.KeyUp += delegate(object sender, KeyEventArgs e) { held.Remove(e.KeyCode); };
		}
		public void Acquire(){
			acquired = true;
		}
		// Until Acquire is called the device is lost, as a real one is at first.
		public KeyboardState GetCurrentKeyboardState(){
			if (!acquired){
				throw new InputLostException();
			}
			return new KeyboardState(held);
		}
	}
}
