// The host's loading of the game data that ships in src/Data: each JSON object becomes a
// ScriptableObject whose fields are set by name; a string for an enum is its member, and a string for
// an engine object names it (sprites are blank placeholders made on demand).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

public class GameData
{
	readonly string dir;
	readonly Dictionary<string, UnityEngine.Object> named = new Dictionary<string, UnityEngine.Object>();
	readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

	/// <summary>Makes a blank placeholder for a GameObject name the data uses and the scene lacks.</summary>
	public Func<string, GameObject> placeholder;

	public GameData(string dir) { this.dir = dir; }

	public void Register(UnityEngine.Object obj) { named[obj.name] = obj; }

	public Sprite Sprite(string name)
	{
		if (!sprites.TryGetValue(name, out Sprite sprite)) {
			var texture = new Texture2D(16, 16) { name = name };
			sprites[name] = sprite = UnityEngine.Sprite.Create(texture, new Rect(0, 0, 16, 16), new Vector2(0.5f, 0.5f), 1);
		}
		return sprite;
	}

	public TextBundle Texts(string file)
	{
		var bundle = ScriptableObject.CreateInstance<TextBundle>();
		bundle.name = Path.GetFileNameWithoutExtension(file);
		bundle.collection = Read(file).EnumerateObject().Select(p => new TextReference { key = p.Name, text = p.Value.GetString() }).ToList();
		return bundle;
	}

	public T[] Load<T>(string file) where T : ScriptableObject
	{
		return Read(file).EnumerateArray().Select(item => {
			T target = ScriptableObject.CreateInstance<T>();
			foreach (JsonProperty p in item.EnumerateObject()) {
				if (p.Name == "name") {
					target.name = p.Value.GetString();
				} else {
					FieldInfo field = typeof(T).GetField(p.Name) ?? throw new InvalidDataException(file + ": no field " + p.Name);
					field.SetValue(target, Value(p.Value, field.FieldType));
				}
			}
			Register(target);
			return target;
		}).ToArray();
	}

	JsonElement Read(string file)
	{
		using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, file)))) {
			return document.RootElement.Clone();
		}
	}

	object Value(JsonElement value, Type type)
	{
		if (type.IsArray) {
			object[] items = value.EnumerateArray().Select(item => Value(item, type.GetElementType())).ToArray();
			Array array = Array.CreateInstance(type.GetElementType(), items.Length);
			Array.Copy(items, array, items.Length);
			return array;
		}
		if (type.IsEnum) return Enum.Parse(type, value.GetString());
		if (type == typeof(Sprite)) return Sprite(value.GetString());
		if (typeof(UnityEngine.Object).IsAssignableFrom(type)) {
			string name = value.GetString();
			if (!named.ContainsKey(name) && type == typeof(GameObject)) Register(placeholder(name));
			return named[name];
		}
		return value.Deserialize(type);
	}
}
