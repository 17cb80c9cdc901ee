/*
 * Reads the keyboard through DirectInput and tracks each key's state from one poll to the next in
 * a caller-held flag.
 */
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectInput;
namespace CyberLibrary {
	public class CyberInput {
		private const byte msgUp = 0;
		private const byte msgDown = 1;
		private const byte msgLeft = 2;
		private const byte msgRight = 3;
		private const byte msgCancelUp = 4;
		private const byte msgCancelDown = 5;
		private const byte msgCancelLeft = 6;
		private const byte msgCancelRight = 7;
		public const int FREE_KEY = 0;
		public const int PUSH_KEY = 1;
		public const int PULL_KEY = 2;
		public const int HOLD_KEY = 3;
		Control owner = null;
		Device device = null;
		/// <summary>
		/// It shares the keyboard with other programs (non-exclusive) and reads it only while the
		/// owner window is in the foreground.
		/// </summary>
		public CyberInput( System.Windows.Forms.Control owner ) {
			this.owner = owner;
			device = new Device( SystemGuid.Keyboard );
			device.SetDataFormat( DeviceDataFormat.Keyboard );
			device.SetCooperativeLevel( owner, CooperativeLevelFlags.Foreground |
				CooperativeLevelFlags.NonExclusive );
		}
		/// <summary>
		/// Per call, a held key goes FREE to PUSH to HOLD, and a released key goes PUSH or HOLD to
		/// PULL to FREE. PUSH and PULL therefore last one poll each, and the result is true while
		/// the key is down.
		/// </summary>
		public bool GetInputState(Key key, ref int flag) {
			KeyboardState state = null;
			// キーの状態を取得する
			try{
				// キーボードデバイスの情報を取得
				state = device.GetCurrentKeyboardState();
			}
			catch (InputException) {
				// This loop keeps pumping window messages and retrying Acquire until it works, so
				// the call blocks while access is lost.
				for (;;) {
					// メッセージキューのメッセージが無くなるまでメッセージを処理する
					Application.DoEvents();
					try {
						// キーボードのアクセス権を再取得する
						device.Acquire();
						break;
					}
					catch (InputLostException){
					}
					catch (OtherApplicationHasPriorityException){
					}
				}
			}
			// After a failed read, state stays null, so this poll returns false and leaves flag as
			// it was.
			if (state == null){
				// キー情報が取得できない場合は、falseを返す
				return false;
			}
			if (state[key]){
				// A press after a release, even on the very next poll, is a new push.
				if (flag == FREE_KEY || flag == PULL_KEY){
					flag = PUSH_KEY;
				}else{
					flag = HOLD_KEY;
				}
				return true;
			}else if(flag == PUSH_KEY || flag == HOLD_KEY){
				flag = PULL_KEY;
			}else{
				flag = FREE_KEY;
			}
			return false;
		}
	}
}
