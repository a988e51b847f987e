// Stand-in for Unity's loadable assets (TextAsset, AssetBundle, WWW); content comes from what the host registers.
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; private set; }
		// Stand-in extension: hosts and tests make text assets (dialog scripts, ini files) from a string.
		public TextAsset(string text) { this.text = text; }
	}

	public class AssetBundle : Object
	{
		public Object mainAsset { get; private set; }
		// Stand-in extension: a bundle holding one asset.
		public AssetBundle(Object mainAsset) { this.mainAsset = mainAsset; }
		public void Unload(bool unloadAllLoadedObjects) { mainAsset = null; }
	}

	// Loads local bundle files at once. The file must exist; its main asset is the object the host registered
	// (EngineHost.RegisterAsset) under "Bundles/<file name without extension>", e.g. "Bundles/level_1" for .../Bundles/level_1.dat.
	public sealed class WWW
	{
		public readonly string url;
		public AssetBundle assetBundle { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }

		WWW(string url) {
			this.url = url;
			string path = url.StartsWith("file://") ? url.Substring(7).Replace('\\', '/') : url;
			Object asset = File.Exists(path) ? Resources.Load("Bundles/" + Path.GetFileNameWithoutExtension(path)) : null;
			if (asset != null) assetBundle = new AssetBundle(asset);
			else error = File.Exists(path) ? "not a valid asset bundle: " + path : "file not found: " + path;
		}
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		// The loaded bundle stays; the stand-in holds no download buffers to free.
		public void Dispose() { }
	}
}
