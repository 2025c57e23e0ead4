namespace JH.UI
{
    // 界面工具的命名空间：GamBling 引入了它，没有用到其中的成员
    public static class UIUtil
    {
    }
}
