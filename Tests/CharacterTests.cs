/*
 * Checks characters, both in the sample programs and on a bare form. The program tests start a
 * form with Program.Start, press keys and run frames, then read private fields by reflection to
 * compare positions, turns and part meshes. Hold adds up each frame's frameTime while a key is
 * down, so movement is checked as speed times elapsed seconds rather than per frame. The other
 * tests build a Character through Device, which must run first so that relative asset paths
 * resolve. They check picking, animation ranges, copying and mesh loading.
 */
extern alias P004;
extern alias P005;
extern alias P006;
extern alias P007;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CyberLibrary;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Xunit;
namespace CyberTests {
	public class CharacterTests {
		/// <summary>
		/// Reads the private models array and returns one part's mesh, so tests can compare meshes
		/// by reference or ray-test them.
		/// </summary>
		private static Mesh Part(Character character, int part){
			return Program.Field<Model[]>(character, "models")[part].mesh;
		}
		// Runs frames with the key held and gives the seconds that the program moved by.
		private static float Hold(Form form, Keys key, int frames){
			float seconds = 0;
			Program.Key(form, key, true);
			for (int i = 0; i < frames; i++){
				Program.Frame(form);
				// Read after each frame, so the sum covers only the frames run with the key down.
				seconds += Program.Field<CyberTimer>(form, "timer").frameTime;
			}
			Program.Key(form, key, false);
			// The frame after release is not counted, so a test comparing position with speed
			// times seconds also needs this frame to add no movement.
			Program.Frame(form);
			return seconds;
		}
		[Fact]
		public void Program004PlacesTwentyKnightsOnce(){
			using (P004::Cyber.Cyber form = Program.Start(new P004::Cyber.Cyber()))
			using (P004::Cyber.Cyber other = Program.Start(new P004::Cyber.Cyber())){
				Character[] knights = Program.Field<Character[]>(form, "knightCHA");
				Vector3[] places = knights.Select(k => k.GetPos()).ToArray();
				Assert.Equal(20, knights.Length);
				Assert.All(places, p => { Assert.InRange(p.X, -599, 599); Assert.InRange(p.Y, -399, 399); });
				// Same object, not equal copies: the first and last knights share one mesh.
				Assert.Same(Part(knights[0], 0), Part(knights[19], 0));
				Program.Frame(form);
				Assert.Equal(places, knights.Select(k => k.GetPos()));
				// A second instance must place its knights differently, so the places vary per
				// form. With the unchanged places after a frame, this shows they are set once at
				// start.
				Assert.NotEqual(places, Program.Field<Character[]>(other, "knightCHA").Select(k => k.GetPos()));
			}
		}
		[Fact]
		public void Program005WalksOnTheGround(){
			using (P005::Cyber.Cyber form = Program.Start(new P005::Cyber.Cyber())){
				Character girl = Program.Field<Character>(form, "character");
				Assert.Equal(100, girl.GetPos().Y, 2);
				float seconds = Hold(form, Keys.Up, 5);
				Vector3 pos = girl.GetPos();
				// Up moves along -Z at 500 per second: 0.1 s held gives Z = -50.
				Assert.Equal(-500 * seconds, pos.Z, 1);
				// Height follows a slope of 0.05 along Z and is 100 at Z = 0. At Z = -50 it is
				// -100 - 2.5 + 200 = 97.5.
				Assert.Equal(-100 + 0.05f * pos.Z + 200, pos.Y, 1);
				Assert.InRange(girl.frame, 0, 3.99f);
				seconds = Hold(form, Keys.Left, 3);
				Assert.Equal(-150 * seconds, girl.rotate.Y, 2);
				Program.Frame(form);
				Assert.Equal(pos.Z, girl.GetPos().Z, 2);
			}
		}
		/// <summary>
		/// Casts a ray from (100, 30, -100) along +Z; a hit means the part has the axe's shape.
		/// </summary>
		private static bool Axe(Mesh mesh){
			IntersectInformation info;
			return mesh.Intersect(new Vector3(100, 30, -100), new Vector3(0, 0, 1), out info);
		}
		[Fact]
		public void Program006SwapsTheWeaponOncePerPress(){
			using (P006::Cyber.Cyber form = Program.Start(new P006::Cyber.Cyber())){
				Character hero = Program.Field<Character>(form, "character");
				Assert.False(Axe(Part(hero, 2)));
				Program.Key(form, Keys.Space, true);
				Program.Frame(form);
				Mesh axe = Part(hero, 2);
				Assert.True(Axe(axe));
				Program.Frame(form);
				// Holding Space for a second frame keeps the same mesh object, so the swap happens
				// once per press, not once per frame.
				Assert.Same(axe, Part(hero, 2));
				Program.Key(form, Keys.Space, false);
				Program.Key(form, Keys.A, true);
				Program.Frame(form);
				Assert.Same(axe, Part(hero, 2));
				Program.Key(form, Keys.Return, true);
				Program.Frame(form);
				// Return, pressed while A is still down, swaps the axe away again.
				Assert.False(Axe(Part(hero, 2)));
			}
		}
		[Fact]
		public void Program007MovesAndTurnsTheGirl(){
			using (P007::Cyber.Cyber form = Program.Start(new P007::Cyber.Cyber())){
				Character girl = Program.Field<Character>(form, "character");
				Device dev = Program.Field<Cyber3D>(form, "cyber3D").device;
				Assert.Equal(new Point(320, 240), girl.GetScreenPosition(dev));
				float seconds = Hold(form, Keys.Right, 4);
				Assert.Equal(500 * seconds, girl.GetPos().X, 1);
				// Moving right turns the girl to 270 and moving up turns her to 180. In this
				// program up is +Z, unlike P005's -Z.
				Assert.Equal(270, girl.rotate.Y);
				Assert.True(girl.GetScreenPosition(dev).X > 320);
				seconds = Hold(form, Keys.Up, 4);
				Assert.Equal(500 * seconds, girl.GetPos().Z, 1);
				Assert.Equal(180, girl.rotate.Y);
			}
		}
		private static Cyber3D Device(Form form){
			// Makes relative asset paths such as Girl\Girl.c3d resolve from the test output
			// folder; the 640×480 client area puts the centre at (320, 240).
			Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
			form.ClientSize = new Size(640, 480);
			Cyber3D cyber3D = new Cyber3D();
			Assert.True(cyber3D.Create(form, false, false));
			return cyber3D;
		}
		[Fact]
		public void PickingHitsTheDrawnCharacterOnly(){
			using (Form form = new Form()){
				Device dev = Device(form).device;
				Character girl = new Character();
				girl.LoadC3DFile(dev, "Girl\\", "Girl.c3d");
				girl.SetAnimation(0, 0, 0, false);
				girl.transform = Matrix.Translation(0, 0, 0);
				// A second Cyber3D wrapping the same device places the camera 1000 in front at
				// height 100, level with its target.
				new Cyber3D { device = dev }.SetCamera(new Vector3(0, 100, -1000), new Vector3(0, 100, 0));
				girl.Draw(dev);
				Assert.True(girl.PickRayFromPos(dev, 320, 240));
				Assert.False(girl.PickRayFromPos(dev, 20, 240));
				Model model = Program.Field<Model[]>(girl, "models")[0];
				Assert.True(model.PickRayFromPos(dev, 330, 200));
				Assert.False(model.PickRayFromPos(dev, 320, 100));
				// Part 0's point lies below the camera's height, so it shows 57 pixels under the
				// centre.
				Assert.Equal(new Point(320, 297), model.GetScreenPosition(dev));
			}
		}
		[Fact]
		public void AnimationClampsLoopsOrStops(){
			using (Form form = new Form()){
				Device dev = Device(form).device;
				Character hero = new Character();
				hero.LoadC3DFile(dev, "Hero\\", "Hero.c3d");
				Model[] parts = Program.Field<Model[]>(hero, "models");
				Assert.Equal(3, parts.Length);
				Assert.Equal(4, parts[1].animation.Length);
				Assert.Equal(130, parts[1].animation[2].M42);
				Assert.Equal(50, parts[2].animation[0].M41);
				// Out-of-range bounds are clamped to the four frames 0 to 3. Start -5 gives frame
				// 0 and end 99 gives 3; start 9 with end -1 gives 3 and 0.
				hero.SetAnimation(-5, 99, 1, true);
				Assert.Equal(0, hero.frame);
				Assert.Equal(3, Program.Field<float>(hero, "end"));
				hero.SetAnimation(9, -1, 1, true);
				Assert.Equal(3, hero.frame);
				Assert.Equal(0, Program.Field<float>(hero, "end"));
				hero.transform = Matrix.Identity;
				hero.SetAnimation(1, 2, 1, true);
				hero.Draw(dev);
				Assert.Equal(2, hero.frame);
				// One draw from frame 1 leaves the frame at 2 and the device's world matrix with Y
				// translation 10. A second draw wraps back to the start, 1.
				Assert.Equal(10, dev.Transform.World.M42);
				hero.Draw(dev);
				Assert.Equal(1, hero.frame);
				hero.SetAnimation(1, 2, 1, false);
				hero.Draw(dev, 0.5f);
				// Without looping, a half-second step from frame 1 reaches the end, 2, and a later
				// step stays there.
				Assert.Equal(2, hero.frame);
				hero.Draw(dev, 1 / 60f);
				Assert.Equal(2, hero.frame);
				Character copy = new Character();
				copy.Copy(hero);
				Model[] copied = Program.Field<Model[]>(copy, "models");
				Assert.Same(parts[2].mesh, copied[2].mesh);
				Assert.Equal(parts[1].animation, copied[1].animation);
				// The copy shares part meshes and has equal animation data. It ends at the last
				// frame, 3, not at the hero's current end, 2.
				Assert.Equal(3, Program.Field<float>(copy, "end"));
			}
		}
		[Fact]
		public void LoadMeshFailsForAMissingFileOrTexture(){
			using (Form form = new Form()){
				Device dev = Device(form).device;
				string dir = Path.GetTempPath();
				// Device above set the working directory, so Girl/Girl.x is found. Every exact
				// match of the text, which needs \n line ends, gains a TextureFilename naming a
				// file that does not exist.
				File.WriteAllText(dir + "Textured.x", File.ReadAllText("Girl/Girl.x").Replace("0.0;0.0;0.0;;\n}", "0.0;0.0;0.0;;\nTextureFilename { \"Missing.png\"; }\n}"));
				Model model = new Model();
				Assert.True(model.LoadMesh(dev, "Girl/", "Girl.x"));
				Assert.False(new Model().LoadMesh(dev, "Girl/", "Missing.x"));
				// LoadMesh is expected to return false, not throw, both for a missing .x file and
				// for a missing texture.
				Assert.False(new Model().LoadMesh(dev, dir, "Textured.x"));
			}
		}
	}
}
