/*
 * Two button handlers open panels through AppGlobal.UM.setActiveForAnim; paihangGm opens only once
 * maoxianLevel reaches 18, otherwise a message is shown instead.
 */
using UnityEngine;

public class OpenTools : MonoBehaviour
{
    public GameObject paihangGm;

    public GameObject zhuZhaoGm;

    public void openPaiHang()
    {
        if (AppGlobal.UM.maoxianLevel < 18)
        {
            AppGlobal.UM.messageRect.showMessage("冒险等级到18级，才可以查看排行数据");
            return;
        }
        AppGlobal.UM.setActiveForAnim(this.paihangGm, true, 0f, true, true);
    }

    public void openZhuZao()
    {
        AppGlobal.UM.setActiveForAnim(this.zhuZhaoGm, true, 0f, true, true);
    }
}
