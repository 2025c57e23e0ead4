/// <summary>
/// 探索地图的NPC任务
/// </summary>
public class TaskModel
{
    /// <summary>
    /// Public fields only; the ints default to 0 and wp to null.
    /// </summary>
    public int type;
    public int count;
    public int content1;
    public int content2;
    public int content3;
    public string wp;
}
