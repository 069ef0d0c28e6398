// The host's `show` command: what a player sees of the active objects under a path.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
	public static class Show
	{
		/// <summary>The active objects under path (all roots when empty), one a line, indented by depth.</summary>
		public static string Objects(string path)
		{
			StringBuilder sb = new StringBuilder();
			if (string.IsNullOrEmpty(path))
			{
				foreach (GameObject root in Engine.Roots)
					Add(sb, root.transform, 0);
			}
			else
			{
				GameObject go = Engine.FindPath(path);
				if (go == null)
					sb.AppendLine("no object " + path);
				else
					Add(sb, go.transform, 0);
			}
			return sb.ToString();
		}

		static void Add(StringBuilder sb, Transform t, int depth)
		{
			if (!t.gameObject.activeSelf)
				return;
			sb.Append(' ', depth * 2).Append(t.name).Append(Describe(t.gameObject)).AppendLine();
			foreach (Transform child in t)
				Add(sb, child, depth + 1);
		}

		static string N(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);

		/// <summary>Texts, sprites, bar sizes and scales (where not 1), slider and toggle values, a world object's position and its mesh size.</summary>
		public static string Describe(GameObject go)
		{
			List<string> parts = new List<string>();
			Text text = go.GetComponent<Text>();
			if (text != null && text.enabled)
				parts.Add("\"" + text.text + "\"");
			TMPro.TMP_Text tmp = go.GetComponent<TMPro.TMP_Text>();
			if (tmp != null && tmp.enabled)
				parts.Add("\"" + tmp.text + "\"");
			TextMesh mesh = go.GetComponent<TextMesh>();
			if (mesh != null)
				parts.Add("\"" + mesh.text + "\"");
			Image image = go.GetComponent<Image>();
			if (image != null && image.enabled && image.sprite != null)
				parts.Add("sprite " + image.sprite.name);
			if (image != null && image.enabled && image.material.mainTexture is Texture2D tex && tex != null)
				parts.Add(Texture(tex));
			Slider slider = go.GetComponent<Slider>();
			if (slider != null)
				parts.Add("value " + N(slider.value));
			Toggle toggle = go.GetComponent<Toggle>();
			if (toggle != null)
				parts.Add(toggle.isOn ? "on" : "off");
			RectTransform rect = go.transform as RectTransform;
			if (rect != null)
			{
				if (image != null && image.enabled && rect.sizeDelta.x >= 0f && image.sprite == null)
					parts.Add("size " + N(rect.sizeDelta.x) + "x" + N(rect.sizeDelta.y));
				if (rect.localScale.x != 1f || rect.localScale.y != 1f)
					parts.Add("scale " + N(rect.localScale.x) + "x" + N(rect.localScale.y));
			}
			else
			{
				Vector3 p = go.transform.position;
				parts.Add("at " + N(p.x) + " " + N(p.y) + " " + N(p.z));
				MeshFilter filter = go.GetComponent<MeshFilter>();
				if (filter != null && filter.sharedMesh != null)
					parts.Add("mesh " + filter.sharedMesh.vertexCount + " vertices, " + filter.sharedMesh.triangles.Length / 3 + " triangles");
			}
			return parts.Count == 0 ? "" : ": " + string.Join(", ", parts);
		}

		/// <summary>A drawn texture (the map): its size, how many pixels are fog (the map drawer's fog colour, up to
		/// 0.05 lighter a channel) and how many are drawn.</summary>
		static string Texture(Texture2D tex)
		{
			Color fog = CGameManager.manager != null && CGameManager.manager.mapDrawer != null ? CGameManager.manager.mapDrawer.fowColor : Color.black;
			int fogged = 0;
			foreach (Color c in tex.GetPixels())
				if (c.r >= fog.r && c.r <= fog.r + 0.051f && c.g >= fog.g && c.g <= fog.g + 0.051f && c.b >= fog.b && c.b <= fog.b + 0.051f)
					fogged++;
			return "texture " + tex.width + "x" + tex.height + ", " + fogged + " fog, " + (tex.width * tex.height - fogged) + " drawn";
		}
	}
}
