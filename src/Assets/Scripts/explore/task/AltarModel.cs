/// <summary>
/// 祭坛(机关)达成后触发的事件
/// </summary>
public class AltarModel
{
    /// <summary>
    /// Public fields only; every int starts at 0 and obj at null.
    /// </summary>
    public int id;
    public int type;
    public int content;
    public int count;
    public int place;
    public int hide;
    public string obj;
}
