// Stand-in for Managed DirectX 1.1's Mesh: reads a text .x file's first Mesh and its materials, and
// intersects rays with its triangles. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
namespace Microsoft.DirectX.Direct3D {
	public class Mesh : IDisposable {
		private Vector3[] vertices;
		private int[] triangles;		// three vertex indices each
		public static Mesh FromFile(string filename, MeshFlags options, Device device, out ExtendedMaterial[] materials){
			string text;
			using (StreamReader sr = new StreamReader(new FileStream(filename, FileMode.Open, FileAccess.Read))){
				text = sr.ReadToEnd();
			}
			if (!text.StartsWith("xof 0302txt")){
				throw new DirectXException(filename + " is no text .x file");
			}
			List<string> t = new List<string>();
			foreach (Match m in Regex.Matches(text.Substring(16), "//.*|#.*|\"[^\"]*\"|[A-Za-z_][\\w.]*|[-+\\d.eE]+|[{}]")){
				if (!m.Value.StartsWith("/") && !m.Value.StartsWith("#")){
					t.Add(m.Value);
				}
			}
			int p = t.IndexOf("Mesh");
			if (p < 0){
				throw new DirectXException(filename + " holds no mesh");
			}
			p = t.IndexOf("{", p) + 1;
			Func<float> next = () => float.Parse(t[p++], CultureInfo.InvariantCulture);
			Mesh mesh = new Mesh();
			mesh.vertices = new Vector3[(int)next()];
			for (int i = 0; i < mesh.vertices.Length; i++){
				mesh.vertices[i] = new Vector3(next(), next(), next());
			}
			List<int> tri = new List<int>();
			for (int f = (int)next(); f > 0; f--){
				// A face of more than three corners is split into a fan.
				int corners = (int)next(), first = (int)next(), last = (int)next();
				for (int c = 2; c < corners; c++){
					tri.Add(first); tri.Add(last); tri.Add(last = (int)next());
				}
			}
			mesh.triangles = tri.ToArray();
			List<ExtendedMaterial> list = new List<ExtendedMaterial>();
			// Materials are read up to the next mesh, if any.
			int end = t.IndexOf("Mesh", p);
			if (end > 0){
				t.RemoveRange(end, t.Count - end);
			}
			int q = t.IndexOf("MeshMaterialList", p);
			for (p = q; q >= 0 && (p = t.IndexOf("Material", p + 1)) >= 0; ){
				p = t.IndexOf("{", p) + 1;
				float r = next(), g = next(), b = next(), a = next();
				ExtendedMaterial em = new ExtendedMaterial();
				em.Material3D.Diffuse = Color.FromArgb((int)(a * 255), (int)(r * 255), (int)(g * 255), (int)(b * 255));
				p += 7;			// power, specular and emissive colours
				if (t[p] == "TextureFilename"){
					em.TextureFilename = t[p + 2].Trim('"');
				}
				list.Add(em);
			}
			materials = list.ToArray();
			return mesh;
		}
		public void DrawSubset(int attributeID){
		}
		// The nearest triangle that the ray meets at or beyond its start, from either side; Dist is
		// in units of rayDirection's length.
		public bool Intersect(Vector3 rayPos, Vector3 rayDirection, out IntersectInformation closestHit){
			closestHit = new IntersectInformation();
			bool hit = false;
			for (int i = 0; i + 2 < triangles.Length; i += 3){
				Vector3 v0 = vertices[triangles[i]];
				Vector3 e1 = Vector3.Subtract(vertices[triangles[i + 1]], v0);
				Vector3 e2 = Vector3.Subtract(vertices[triangles[i + 2]], v0);
				Vector3 h = Matrix.Cross(rayDirection, e2);
				float det = Matrix.Dot(e1, h);
				if (det == 0) continue;
				Vector3 s = Vector3.Subtract(rayPos, v0);
				float u = Matrix.Dot(s, h) / det;
				Vector3 qv = Matrix.Cross(s, e1);
				float v = Matrix.Dot(rayDirection, qv) / det;
				float dist = Matrix.Dot(e2, qv) / det;
				if (u < 0 || v < 0 || u + v > 1 || dist < 0 || (hit && dist >= closestHit.Dist)) continue;
				closestHit.Dist = dist;
				hit = true;
			}
			return hit;
		}
		public void Dispose(){
		}
	}
}
