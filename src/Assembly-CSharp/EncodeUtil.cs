namespace Encode
{
    // 编码工具的命名空间：HuoDongCtrl、MZG_FirstAnim 引入了它，加解密实际由 JHCodeUtil 完成
    public static class EncodeUtil
    {
    }
}
