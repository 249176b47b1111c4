using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BestHTTP;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Loads images by URL: from memory, then from the image cache on disk, then from the web (the
	/// downloaded bytes are kept on disk for the next start). Callbacks get back the sender they
	/// were given, so a caller can tell its own answers apart.
	/// </summary>
	public class CachingManager : MonoBehaviour
	{
		/// <summary>
		/// A texture asked for by URL, and the texture once it is loaded.
		/// </summary>
		public class TextureRequest
		{
			public string url;
			public Texture2D texture;
		}

		private static CachingManager _instance;
		private readonly Dictionary<string, Texture2D> loaded = new Dictionary<string, Texture2D>();

		public static CachingManager instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject cacheObject = new GameObject("CachingManager");
					DontDestroyOnLoad(cacheObject);
					_instance = cacheObject.AddComponent<CachingManager>();
				}
				return _instance;
			}
		}

		public bool hasImageInCache(string url)
		{
			return !string.IsNullOrEmpty(url) && (loaded.ContainsKey(url) || File.Exists(cachePath(url)));
		}

		public void LoadImageFromCacheOrWeb(string url, object sender, Action<Texture2D, object> onLoad, Action<object> onFail = null)
		{
			StartCoroutine(load(url, texture =>
			{
				if (texture != null)
				{
					if (onLoad != null) onLoad(texture, sender);
				}
				else if (onFail != null)
				{
					onFail(sender);
				}
			}));
		}

		/// <summary>
		/// onLoad gets every image, in the order of urls, once all are loaded; onFail is called
		/// once if any of them fails.
		/// </summary>
		public void LoadImagesFromCacheOrWeb(string[] urls, object sender, Action<TextureRequest[], object> onLoad, Action<object> onFail)
		{
			StartCoroutine(loadAll(urls, sender, onLoad, onFail));
		}

		private IEnumerator loadAll(string[] urls, object sender, Action<TextureRequest[], object> onLoad, Action<object> onFail)
		{
			TextureRequest[] requests = new TextureRequest[urls.Length];
			for (int i = 0; i < urls.Length; i++)
			{
				TextureRequest request = new TextureRequest();
				request.url = urls[i];
				requests[i] = request;
				yield return load(urls[i], texture => request.texture = texture);
				if (request.texture == null)
				{
					if (onFail != null) onFail(sender);
					yield break;
				}
			}
			if (onLoad != null) onLoad(requests, sender);
		}

		private IEnumerator load(string url, Action<Texture2D> onDone)
		{
			Texture2D texture;
			if (string.IsNullOrEmpty(url))
			{
				onDone(null);
				yield break;
			}
			if (loaded.TryGetValue(url, out texture))
			{
				onDone(texture);
				yield break;
			}

			string path = cachePath(url);
			byte[] bytes = null;
			if (File.Exists(path))
			{
				bytes = File.ReadAllBytes(path);
			}
			else if (Uri.IsWellFormedUriString(url, UriKind.Absolute))
			{
				HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Get);
				request.Send();
				yield return StartCoroutine(request);
				if (request.State == HTTPRequestStates.Finished && request.Response != null && request.Response.IsSuccess)
				{
					bytes = request.Response.Data;
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					File.WriteAllBytes(path, bytes);
				}
				else
				{
					LogManager.sharedManager.LogWarnning("Could not download image " + url);
				}
			}

			if (bytes != null)
			{
				texture = new Texture2D(2, 2);
				if (texture.LoadImage(bytes))
				{
					loaded[url] = texture;
					onDone(texture);
					yield break;
				}
			}
			onDone(null);
		}

		private static string cachePath(string url)
		{
			string name = Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(url)));
			return Path.Combine(Application.persistentDataPath, "ImageCache", name);
		}
	}
}
