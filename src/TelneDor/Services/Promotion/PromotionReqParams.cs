/*
 * Fields that JsonUtility serializes into the body SyncServer posts.
 */
namespace TelneDor.Services.Promotion
{
    public class PromotionReqParams
    {
        public string platform;
        public int version;
        public string bundleid;
        public string configname;
    }
}
