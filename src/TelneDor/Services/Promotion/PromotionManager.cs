/*
 * Keeps one persistent promotion service that POSTs the app's bundle id, config name and stored
 * version to a server. A non-empty reply is saved as JSON on disk; an empty item list falls back
 * to the saved JSON. Items feed two queues, one for icons and one for in-game images, and each
 * queue downloads one item at a time through a file cache under persistentDataPath/Cache.
 * Downloaded icons replace a fallback list loaded from Resources, GetIconAdsMessageItem hands them
 * out round-robin, and per-GameObject callbacks are told about each download. Separately, static
 * observers added through Register receive textures from a PromotionContext on randomized timers
 * in Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TelneDor.Core;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.IO;
using System.Text;
using LitJson;

namespace TelneDor.Services.Promotion
{
    public class PromotionManager : MonoBehaviour
    {
        private static PromotionManager _instance;

        public static PromotionManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Reuses a scene instance when one exists, otherwise creates a new GameObject.
                    // AddComponent runs Awake at once, so the returned object is already marked
                    // DontDestroyOnLoad.
                    _instance = FindObjectOfType<PromotionManager>();
                    if (_instance == null)
                    {
                        GameObject go = new GameObject("PromotionManager");
                        _instance = go.AddComponent<PromotionManager>();
                    }
                }

                return _instance;
            }
        }

        [SerializeField]
        private string serverUrl = "http://www.promotion-host.example/api/v1.0/promotionconfig";

        private const string FileName = "AqqBaMJfITdyW.txt";
        /// <summary>
        /// Read from PlayerPrefs on every access, defaulting to 0. SyncServer overwrites it with
        /// the version of each non-empty reply.
        /// </summary>
        private int _version { get { return PlayerPrefs.GetInt("AdsVersion", 0); } }
        private const string rootElement = "CrossPromotion";

        protected class PromotionConfig
        {
            public static readonly PromotionConfig Default = new PromotionConfig();

            public bool Enabled = true;

            public float MinInterval = 10f;

            public float MaxInterval = 20f;

            public float Interval
            {
                get
                {
                    // Every read draws a new float between MinInterval and MaxInterval, so two
                    // reads in a row usually differ.
                    return UnityEngine.Random.Range(MinInterval, MaxInterval);

                }
            }
        }
        [SerializeField]
        PromotionContext _defaultContext;
        [SerializeField]

        string configName;
        PromotionContext _customContext;

        /// <summary>
        /// Skips entries whose url contains this app's identifier, so a market url built for this
        /// same app is never offered to it. A new list is built on every call.
        /// </summary>
        public List<AdsMessageItem> GetMoreGameIconListWithOutSelf() {
            List<AdsMessageItem> returnList = new List<AdsMessageItem>();
            string bundleId = Application.identifier;
            foreach (var itemInfo in moreGameIconList)
            {
                if (!itemInfo.url.Contains(bundleId))
                {
                    returnList.Add(itemInfo);
                }
            }
            return returnList;
        }

        void LoadLocalMoreGameItemList()
        {
            // The asset must exist at this Resources path. Its entries become fallback items with
            // market urls built from their ids, and they get no promotion texture.
            LocalPromotionItemList infoList = Resources.Load<LocalPromotionItemList>("LocalAdsList/LocalPromotionItemList");
            foreach (var itemInfo in infoList.messageItemList)
            {
                AdsMessageItem item = new AdsMessageItem();
                item.iconTexture = itemInfo.adsIcon;
                item.name = itemInfo.adsName;
                item.url = "market://details?id=" + itemInfo.adsId;
                moreGameIconList.Add(item);
            }
        }

        bool isClearLocalInfo = false;
        void OnFromHttpClearLocal() {
            // The flag makes the clear happen once per session, at the first successfully
            // downloaded icon. The Resources entries stay until then, and afterwards downloaded
            // icons only accumulate.
            if (!isClearLocalInfo)
            {
                isClearLocalInfo = true;
                moreGameIconList.Clear();
            }
           
        }


        protected string FilePath
        {
            get { return (UnityEngine.Application.persistentDataPath + "/"); }
        }

        protected PromotionConfig Config
        {
            get { return PromotionConfig.Default; }
        }

        protected int CurrentIndex
        {
            get
            {
                // Wraps the shared static Index into the current context; for example, Index 7
                // with 3 entries gives 1. The context needs at least one entry because the modulo
                // divides by its count.
                return Index % Context.Count;
            }

            set
            {
                Index = value % Context.Count;
            }
        }

        public PromotionContext Context
        {
            get
            {
                // The custom context wins only when it exists and is non-empty; otherwise the
                // serialized default is used.
                return _customContext != null && _customContext.Count > 0 ? _customContext : _defaultContext;
            }
        }


        private List<AdsMessageItem> _needLoadIconTextureList = new List<AdsMessageItem>();
        private List<AdsMessageItem> _needLoadPromotionTextureList = new List<AdsMessageItem>();
        public List<AdsMessageItem> moreGameIconList = new List<AdsMessageItem>();
        public List<AdsMessageItem> inGameTextureList = new List<AdsMessageItem>();
        public Dictionary<GameObject, AdsLoadCallEvent> adsIconLoadEventDic = new Dictionary<GameObject, AdsLoadCallEvent>();
        public Dictionary<GameObject, PromotionIconLoadCallEvent> promotionIconLoadEventDic = new Dictionary<GameObject, PromotionIconLoadCallEvent>();

        private string cachePath = string.Empty;
        public void Awake()
        {
            cachePath = Application.persistentDataPath + "/Cache";

            // Order matters: cachePath and the fallback list are ready before any download, and
            // saveFile exists before Start launches SyncServer.
            DontDestroyOnLoad(transform.gameObject);
            LoadLocalMoreGameItemList();
            saveFile = new SaveFile(FileName, FilePath);
        }


        protected void Start()
        {
            this.StartCoroutine(SyncServer());
        }

        protected void Update()
        {
            for (int i = 0; i < _observes.Count; ++i)
            {
                // TimeToUpdate is the last update plus the observer's interval. Comparing it with
                // real time keeps timeScale changes from affecting it.
                if (Time.realtimeSinceStartup > _observes[i].TimeToUpdate)
                {
                    Texture2D textureForUse = Context[CurrentIndex].Texture;

                    // An observer is stamped, and the shared index advances, only when a texture
                    // exists and the callback returns true; otherwise the observer stays due and
                    // is retried next frame. Observers due in the same frame get consecutive
                    // entries: with 3 entries and Index at 2, the first gets entry 2 and the next
                    // gets entry 0.
                    if (textureForUse && _observes[i].CallBack != null && _observes[i].CallBack(textureForUse))
                    {
                        _observes[i].Index = CurrentIndex;
                        _observes[i].LastUpdateTime = Time.realtimeSinceStartup;
                        // After the first accepted update, the 1-second interval from Register is
                        // replaced by a random one from Config.
                        _observes[i].Interval = Config.Interval;

                        ++CurrentIndex;
                    }
                }
            }
        }

        /// <summary>
        /// 联网
        /// </summary>
        IEnumerator SyncServer() {
            #region
            Dictionary<string, string> headers = new Dictionary<string, string>();
            string credentials = "CLIENT_ID:CLIENT_SECRET";
            headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials)));
            headers.Add("HttpMethod", "POST");
            #endregion

            // The body carries the stored version. An empty item list in the reply is handled
            // below by reloading the saved JSON.
            PromotionReqParams promotionReqParams = new PromotionReqParams();
            promotionReqParams.bundleid = Application.identifier;
            promotionReqParams.configname = configName;
            promotionReqParams.platform = "android";
            promotionReqParams.version = _version;

            float time =Time.realtimeSinceStartup;
            // Passing a body makes WWW send a POST, and yielding suspends the coroutine until the
            // response or error arrives.
            WWW www = new WWW(serverUrl, Encoding.UTF8.GetBytes(JsonUtility.ToJson(promotionReqParams)), headers);
            yield return www;

            Debug.Log("time SyncServer:" + (Time.realtimeSinceStartup - time));
            if (string.IsNullOrEmpty(www.error))
            {
                AdJsonData info = JsonMapper.ToObject<AdJsonData>(www.text);
                if (info.itemlist != null && info.itemlist.Count > 0)
                {
                    // Once set, every image download skips the file cache for the rest of the
                    // session, so new images overwrite older cached files.
                    isVersionChanged = true;
                    if (saveFile.Exists)
                    {
                        saveFile.Delete();
                    }
                    saveFile.Write(www.text.Trim());
                    PlayerPrefs.SetInt("AdsVersion", info.version);
                    Debug.Log(www.text);
                    // Both queues hold the same item objects, so icon and promotion textures end
                    // up on the same AdsMessageItem, and the two download chains then run side by
                    // side.
                    _needLoadIconTextureList = new List<AdsMessageItem>(info.itemlist);
                    _needLoadPromotionTextureList = new List<AdsMessageItem>(info.itemlist);
                    LoadIconTextureFromHttp();
                    LoadPromotionInGameFromHttp();
                }
                else
                {
                    //本地
                    string readInfo = saveFile.Read();
                    Debug.Log("fromLocal\t" + readInfo);
                    // The saved JSON is reused with isVersionChanged still false, so images
                    // already in the cache folder load from disk instead of the network.
                    if (readInfo != null)
                    {
                        info = JsonMapper.ToObject<AdJsonData>(readInfo);
                        if (info.itemlist != null && info.itemlist.Count > 0)
                        {
                            _needLoadIconTextureList = new List<AdsMessageItem>(info.itemlist);
                            _needLoadPromotionTextureList = new List<AdsMessageItem>(info.itemlist);
                            LoadIconTextureFromHttp();
                            LoadPromotionInGameFromHttp();
                        }
                    }
                }
            }
            else
            {
                // A failed request is only logged. The saved JSON is not read on this path, so
                // only the Resources fallback icons remain.
                Debug.LogError("www error :" + www.error);
            }
            www.Dispose();
        }

        public delegate bool PromotionDelegate(Texture2D texture);

        public static void Register(GameObject go, PromotionDelegate evt)
        {
            // New observers start with a 1-second interval measured from registration. The list is
            // static, so this works before any instance exists, and duplicates are not checked.
            var observe = new PromotionObserve(go, evt,1);

            _observes.Add(observe);
        }

        public static void UnRegister(GameObject go)
        {
            // Removes only the first observer found for the object, so an object registered twice
            // keeps one entry.
            var index = _observes.FindIndex(p => { return p.RegisteredObject == go; });

            if (index >= 0)
            {
                _observes.RemoveAt(index);
            }
        }

        /// <summary>
        /// One position shared by all observers, read and written through CurrentIndex.
        /// </summary>
        private static int Index = 0;

        private static List<PromotionObserve> _observes = new List<PromotionObserve>();


        private bool isVersionChanged = false;
        #region//new
        int adsIconIndex = 0;
        public AdsMessageItem GetIconAdsMessageItem()
        {
            var moreIconList = GetMoreGameIconListWithOutSelf();
            // Wraps to the start once the index reaches the list length; with 3 items, index 3
            // becomes 0. The list is rebuilt on each call, so a list that has shrunk is handled
            // the same way.
            adsIconIndex = adsIconIndex < moreIconList.Count ? adsIconIndex : 0;
            if (adsIconIndex > moreIconList.Count || moreIconList.Count == 0)
            {
                // Every call fires the event: false when the list is empty, true whenever an item
                // is returned.
                EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<bool>("ON_Promotion_Ads_On", false);
                return null;
            }
            AdsMessageItem adsItem = moreIconList[adsIconIndex];
            adsIconIndex += 1;
            EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<bool>("ON_Promotion_Ads_On", true);
            return adsItem;
        }

        public float GetIconUpdateWaitTime()
        {
            return Config.Interval;
        }

        #endregion


        #region iconLoadEvent
        /// <summary>
        ///  icon加载的事件
        /// </summary>
        public delegate void AdsLoadCallEvent();
        public void RegisterAdsIconLoadSuccessfulEvent(GameObject go, AdsLoadCallEvent callBack)
        {
            // Only the first callback per GameObject is kept. A later registration with another
            // callback is ignored until the object unregisters.
            if (!adsIconLoadEventDic.ContainsKey(go))
            {
                adsIconLoadEventDic.Add(go, callBack);
            }
        }
        public void UnRegisterAdsIconLoadSuccessfulEvent(GameObject go)
        {
            if (adsIconLoadEventDic.ContainsKey(go))
            {
                adsIconLoadEventDic.Remove(go);
            }
        }
        private void TriggerAdsIconDownLoadEvent()
        {
            foreach (var entry in adsIconLoadEventDic)
            {
                // Checks activeSelf, so an object whose own flag is on still gets called even when
                // a parent is inactive.
                if (entry.Key.gameObject.activeSelf)
                {
                    entry.Value();
                }
            }
        }

        #endregion

        #region promotionLoadEvent
        /// <summary>
        ///  提升图加载的事件
        /// </summary>
        public delegate void PromotionIconLoadCallEvent();
        public void RegisterPromotionIconLoadSuccessfulEvent(GameObject go, PromotionIconLoadCallEvent callBack)
        {
            // Same first-wins rule as the icon registrations, kept in a separate dictionary.
            if (!promotionIconLoadEventDic.ContainsKey(go))
            {
                promotionIconLoadEventDic.Add(go, callBack);
            }
        }
        public void UnRegisterPromotionIconLoadSuccessfulEvent(GameObject go)
        {
            if (promotionIconLoadEventDic.ContainsKey(go))
            {
                promotionIconLoadEventDic.Remove(go);
            }
        }
        private void TriggerAdsPromotionDownLoadEvent()
        {
            foreach (var entry in promotionIconLoadEventDic)
            {
                // Listeners that are inactive here are skipped and are not called again later for
                // this download.
                if (entry.Key.gameObject.activeSelf)
                {
                    entry.Value();
                }
            }
        }

        #endregion
        private void LoadIconTextureFromHttp()
        {
            // Only the head of the queue is started. The coroutine removes it and calls this again
            // when done, so icons download strictly one after another.
            if (_needLoadIconTextureList.Count > 0)
            {
                AdsMessageItem adsItem = _needLoadIconTextureList[0];
                Debug.Log(adsItem.iconurl);
                StartCoroutine(IE_LoadTextureFromHTTPOrLocal(adsItem.iconurl, adsItem, true));
            }
        }
        private void LoadPromotionInGameFromHttp()
        {
            // Same one-at-a-time chain as the icons, fed by the promotion image urls.
            if (_needLoadPromotionTextureList.Count > 0)
            {
                AdsMessageItem adsItem = _needLoadPromotionTextureList[0];
                StartCoroutine(IE_LoadTextureFromHTTPOrLocal(adsItem.promotionimageurl, adsItem, false));
            }
        }

        IEnumerator IE_LoadTextureFromHTTPOrLocal(string url, AdsMessageItem ads, bool isIcon)
        {
            bool isLocal = false;
            //本地缓存
            string path = url;
            // The extension is the text after the last dot and also names the cache folder. For
            // example, a url ending in icon.png gives type png and the file Cache/png/<name>.png.
            string type = url.Split('.')[url.Split('.').Length - 1];
            string filter = "{0}." + type;
            // The cache is used only when the version did not change this session, the item has a
            // name and the cached file exists.
            if (!isVersionChanged && ads.name != null && File.Exists(Path.Combine(Path.Combine(cachePath, type), string.Format(filter, ads.name))))
            {
                //文件已经存在
                Debug.Log("Local Has Imgae, Not Load From Server");
                //替换为 Url查找方式（避免是文件已经加载到内存时 修改无法覆盖）
                string pathstr = "file:///" + Path.Combine(Path.Combine(cachePath, type), string.Format(filter, ads.name));
                Debug.Log(pathstr);
                path = pathstr;
                isLocal = true;
            }
            WWW www = null ;
            // An empty path, or one of two characters or fewer, skips the request and waits a
            // frame; with www left null, the item is treated as a failure below.
            if (path != string.Empty&&path.Length>2) {
                www = new WWW(path);
                yield return www;

            }
            else
            {
                yield return new WaitForEndOfFrame();
            }

            if (www != null && string.IsNullOrEmpty(www.error))
            {
                Texture2D texture = www.texture;
                if (isIcon)
                {
                    // The first successful icon clears the Resources fallback list before this
                    // item is added.
                    OnFromHttpClearLocal();
                    ads.iconTexture = texture;
                    moreGameIconList.Add(ads);
                    _needLoadIconTextureList.Remove(ads);
                    // The next download starts before listeners are notified, and listeners see
                    // the list with this item already added.
                    LoadIconTextureFromHttp();
                    TriggerAdsIconDownLoadEvent();
                }
                else
                {
                    ads.promotionTexture = texture;
                    inGameTextureList.Add(ads);
                    _needLoadPromotionTextureList.Remove(ads);
                    LoadPromotionInGameFromHttp();
                    TriggerAdsPromotionDownLoadEvent();
                }
                Debug.Log("Success  load");

                #region 写入本地缓存目录
                // Only network downloads are written, creating the type folder on first use, so a
                // file read from the cache is never rewritten.
                if (!isLocal)
                {
                    //判断目录是否存在
                    if (!Directory.Exists(Path.Combine(cachePath, type)))
                    {
                        Directory.CreateDirectory(Path.Combine(cachePath, type));
                    }
                    //写入本地
                    File.WriteAllBytes(Path.Combine(Path.Combine(cachePath, type), string.Format(filter, ads.name)), www.bytes);
                }
                #endregion
            }
            else
            {
                Debug.Log("Success  failed");

                if (isIcon)
                {
                    // A failed item is dropped rather than retried, so one bad url does not stall
                    // the rest of the queue.
                    _needLoadIconTextureList.Remove(ads);
                    
                    LoadIconTextureFromHttp();
                }
                else
                {
                    _needLoadPromotionTextureList.Remove(ads);
                    LoadPromotionInGameFromHttp();
                }
            }
            if (www != null)
                www.Dispose();
        }

        public static Sprite ChangeTextureToSprite(Texture2D texture)
        {
            // Builds a sprite covering the whole texture with a centred pivot; every call creates
            // a new Sprite.
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        /// <summary>
        /// Wraps FileName under FilePath. It is set up in Awake and used by SyncServer to replace
        /// or read the saved JSON.
        /// </summary>
        SaveFile saveFile;

    }
}
