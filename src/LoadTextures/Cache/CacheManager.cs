/*
 * Downloads textures, sprites and audio clips through a disk cache under persistentDataPath/Cache.
 * A DownLoad overload picks the result type and starts Load. On a cache miss, Load fetches the raw
 * bytes and writes them to a file named from identifyId and the URL's extension. It then reads the
 * result back from that local file through DownLoadByUnityWebRequest. GetCache creates a shared
 * instance on a new GameObject when none is stored.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using System.Collections;
using System;
using System.IO;

namespace LoadTextures.Cache
{
    public class CacheManager : MonoBehaviour
    {
        /// <summary>
        /// Root cache folder; it is empty until Awake runs, and each extension gets its own
        /// subfolder.
        /// </summary>
        string cachePath = string.Empty;

        void Awake()
        {
            cachePath = Application.persistentDataPath + "/Cache";
        }

        private static CacheManager cache;


        /// <summary>
        /// AddComponent runs Awake at once, so the returned instance already has cachePath set. An
        /// instance placed in a scene is not stored here.
        /// </summary>
        public static CacheManager GetCache()
        {
            if (cache == null)
            {
                GameObject manager = new GameObject("CacheManager");
                cache = manager.AddComponent<CacheManager>();
            }
            return cache;
        }

        /// <summary>
        /// The callback goes with its own download, and the request coroutine reads it to decide
        /// which download handler to use.
        /// </summary>
        public void DownLoad(string url, string identifyId, UnityAction<Texture2D> callback)
        {
            StartCoroutine(Load(url, identifyId, callback, null, null));
        }

        public void DownLoad(string url, string identifyId, UnityAction<Sprite> callback)
        {
            StartCoroutine(Load(url, identifyId, null, callback, null));
        }

        public void DownLoad(string url, string identifyId, UnityAction<AudioClip> callback)
        {
            StartCoroutine(Load(url, identifyId, null, null, callback));
        }


        /// <summary>
        /// A null or empty url ends the coroutine without calling any callback.
        /// </summary>
        IEnumerator Load(string url, string identifyId, UnityAction<Texture2D> textureCacheEvent, UnityAction<Sprite> spriteCacheEvent, UnityAction<AudioClip> clipCacheEvent)
        {
            string urlLocal;

            if (!string.IsNullOrEmpty(url))
            {
                Debug.LogError(url);
                // The extension is the text after the last dot of the url.
                string _suffix = url.Split('.')[url.Split('.').Length - 1];
                Debug.LogError(_suffix);

				string _name = "{0}." + _suffix;
                Debug.LogError(_name);

                // Example: a url ending in icon.png with identifyId 7 gives suffix png and the
                // file Cache/png/7.png; if that file exists, no network request is made.
                if (!File.Exists(Path.Combine(Path.Combine(cachePath, _suffix),string.Format(_name, identifyId))))
                {
                    // Waits for the byte download to finish before the local read below, and
                    // creates the extension folder on first use.
                    yield return DownLoadByUnityWebRequest(new Uri(url).AbsoluteUri, null, null, null, (data) =>
                    {
                        Debug.LogError(Path.Combine(cachePath, _suffix));
                        if (!Directory.Exists(Path.Combine(cachePath, _suffix)))
                        {
                            Directory.CreateDirectory(Path.Combine(cachePath, _suffix));
                        }
                        File.WriteAllBytes(Path.Combine(Path.Combine(cachePath, _suffix), string.Format(_name, identifyId)), data);
                    });
                }

                // Reads through a file URI even right after downloading, so cached and fresh
                // results come back the same way.
                urlLocal = "file:///" + Path.Combine(Path.Combine(cachePath, _suffix), string.Format(_name, identifyId));
                Debug.LogError(urlLocal);

                yield return DownLoadByUnityWebRequest(urlLocal, textureCacheEvent, spriteCacheEvent, clipCacheEvent);
            }

        }

        /// <summary>
        /// The given callback sends the request with its own handler. After a network error the
        /// callback receives null.
        /// </summary>
        IEnumerator DownLoadByUnityWebRequest(string url, UnityAction<Texture2D> textureCacheEvent, UnityAction<Sprite> spriteCacheEvent, UnityAction<AudioClip> clipCacheEvent, Action<byte[]> callback = null)
        {
            // One request object serves whichever branch runs; Load passes either the bytes
            // callback or a single result callback per call.
            UnityWebRequest request = new UnityWebRequest(url);

            if (textureCacheEvent != null)
            {
                // Passing true keeps the texture readable.
                DownloadHandlerTexture download = new DownloadHandlerTexture(true);

                request.downloadHandler = download;
                yield return request.Send();

                Texture2D texture = null;

                if (!request.isNetworkError)
                {
                    texture = download.texture;
                }
                textureCacheEvent(texture);
            }

            if (spriteCacheEvent != null)
            {
                DownloadHandlerTexture download = new DownloadHandlerTexture(true);

                request.downloadHandler = download;
                yield return request.Send();

                Texture2D texture = null;

                if (!request.isNetworkError)
                {
                    texture = download.texture;
                }

                Sprite sprite = null;
                if (texture != null)
                {
                    // The sprite covers the whole texture, with its pivot at the center.
                    sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
                }
                spriteCacheEvent(sprite);
            }

            if (clipCacheEvent != null)
            {

                // Clips are always decoded as WAV, whatever the file extension.
                DownloadHandlerAudioClip download = new DownloadHandlerAudioClip(url, AudioType.WAV);

                request.downloadHandler = download;
                yield return request.Send();

                AudioClip audioClip = null;

                if (!request.isNetworkError)
                {
                    audioClip = download.audioClip;
                }

                clipCacheEvent(audioClip);
            }

            // Gets the raw bytes of a successful answer. Load writes them to the cache file, so a
            // failed download is fetched again next time.
            if (callback != null)
            {
                request.downloadHandler = new DownloadHandlerBuffer();
                yield return request.Send();
                // Rejects HTTP errors as well as network errors, unlike the result branches above,
                // which check only isNetworkError.
                if (!request.isNetworkError && !request.isHttpError)
                    callback(request.downloadHandler.data);
            }

            request.Dispose();
        }

        /// <summary>
        /// Same contract using the legacy WWW class: one request, after which each non-null
        /// callback gets its result from that request.
        /// </summary>
        IEnumerator DownLoadByWWW(string url, UnityAction<Texture2D> textureCacheEvent, UnityAction<Sprite> spriteCacheEvent, UnityAction<AudioClip> clipCacheEvent, Action<byte[]> callback = null)
        {
            WWW www = new WWW(url);
            yield return www;

            if (textureCacheEvent != null)
            {
                textureCacheEvent(www.texture);
            }

            if (spriteCacheEvent != null)
            {
                Sprite sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.one * 0.5f);
                spriteCacheEvent(sprite);
            }

            if (clipCacheEvent != null)
            {
                clipCacheEvent(www.GetAudioClip());
            }

            if (callback != null)
            {
                callback(www.bytes);
            }
        }
    }
}
