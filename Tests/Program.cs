using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
[assembly: CollectionBehavior(DisableTestParallelization = true)]
namespace CyberTests {
	// Drives a program's form as its Main does: Initialize, Show, then Run a frame at a time.
	public static class Program {
		private const BindingFlags ANY = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		public static T Start<T>(T form) where T : Form {
			Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
			Assert.True((bool)Call(form, "Initialize"));
			form.Show();
			Frame(form);
			return form;
		}
		public static void Frame(Form form){
			Call(form, "Run");
			Application.DoEvents();
		}
		// Raises the form's KeyDown or KeyUp event, as a key press does.
		public static void Key(Form form, Keys key, bool down){
			Call(form, down ? "OnKeyDown" : "OnKeyUp", new KeyEventArgs(key));
		}
		public static object Call(object o, string name, params object[] args){
			return o.GetType().GetMethod(name, ANY).Invoke(o, args);
		}
		public static T Field<T>(object o, string name){
			return (T)o.GetType().GetField(name, ANY).GetValue(o);
		}
	}
}
