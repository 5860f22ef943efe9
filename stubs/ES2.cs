// Stands in for Easy Save 2: values written in order to a file, handed on to System.Text.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

public static class ES2
{
	internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };

	public static bool Exists(string path) { return File.Exists(path); }
	public static void Delete(string path) { File.Delete(path); }
}

public class ES2Writer : IDisposable
{
	readonly string _path;
	readonly JsonArray _values = new JsonArray();

	ES2Writer(string path) { _path = path; }

	public static ES2Writer Create(string path) { return new ES2Writer(path); }

	public void Write<T>(T value) { _values.Add(JsonSerializer.SerializeToNode(value, ES2.Options)); }

	public void Save()
	{
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
		File.WriteAllText(_path, _values.ToJsonString());
	}

	public void Dispose() { }
}

public class ES2Reader : IDisposable
{
	readonly JsonArray _values;
	int _next;

	ES2Reader(string path) { _values = JsonNode.Parse(File.ReadAllText(path)).AsArray(); }

	public static ES2Reader Create(string path) { return new ES2Reader(path); }

	public T Read<T>() { return _values[_next++].Deserialize<T>(ES2.Options); }

	public void Dispose() { }
}
