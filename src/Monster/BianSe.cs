/// <summary>
/// Lets the player preview and pick a color value for one monster. Init shows the monster's model
/// sprite at 1.2 times native size with a new material built from yixingShader, sets the slider
/// from the stored byColor, and wires the slider and both buttons. Each slider move writes _Hue to
/// that material, updates colorText and keeps the value as text in bianSeValue. Submitting passes
/// bianSeValue to monSel.bianseClick, and cancelling destroys this object through AppGlobal.UM.
/// </summary>
public class BianSe : UnityEngine.MonoBehaviour {
    public UnityEngine.UI.Image bianSeMonImg;
    public UnityEngine.UI.Button cancelBt;
    public UnityEngine.UI.Button sumbitBt;
    public UnityEngine.UI.Slider bianSeSlider;
    public UnityEngine.Shader yixingShader;
    public MonsterSelect monSel;
    private string bianSeValue;
    public UnityEngine.UI.Text colorText;
    public UnityEngine.UI.Text MosName;

    public BianSe() {
    }

    public void Init(string currentMonId) {
        this.bianSeMonImg.overrideSprite = JhUtils.getMonseterModel(UserInfoJH.userMonsters[currentMonId].mid);
        this.bianSeMonImg.SetNativeSize();
        this.bianSeMonImg.rectTransform.sizeDelta *= 1.2f;
        // Giving the image a material of its own means that _Hue changes affect only this image.
        UnityEngine.Material newMat = new UnityEngine.Material(this.yixingShader);
        this.bianSeMonImg.material = newMat;
        this.bianSeMonImg.material.renderQueue = 3000;
        // byColor must parse as an integer, or Int32.Parse throws.
        this.bianSeSlider.value = System.Int32.Parse(UserInfoJH.userMonsters[currentMonId].byColor);
        this.bianSeMonImg.material.SetFloat("_Hue", this.bianSeSlider.value);
        this.colorText.text = "颜色值:" + this.bianSeSlider.value;
        this.bianSeValue = this.bianSeSlider.value.ToString();
        this.bianSeSlider.onValueChanged.AddListener(this.BianSeSlider);
        this.cancelBt.onClick.AddListener(this.CloseBianSe);
        this.sumbitBt.onClick.AddListener(this.sumbEvent);
    }

    private void BianSeSlider(float value) {
        this.bianSeMonImg.material.SetFloat("_Hue", value);
        this.colorText.text = "颜色值:" + value;
        this.bianSeValue = value.ToString();
    }

    private void sumbEvent() {
        this.monSel.bianseClick(this.bianSeValue);
    }

    public void CloseBianSe() {
        AppGlobal.UM.destroyGm(gameObject);
    }
}
