/*
 * Plain data for one map event: layer, cell index, type, late value, two content texts.
 */
namespace AppDto
{
    /// <summary>
    /// 探索地图格子上挂的剧情事件(passiveMapJson解析而来)
    /// </summary>
    public class EventModel
    {
        public int mapLayer;
        public int index;
        public int type;
        public int late;
        public string content;
        public string content2;
    }
}
