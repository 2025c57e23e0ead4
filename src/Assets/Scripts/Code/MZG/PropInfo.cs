/// <summary>
/// Catalog data for one prop: public text fields, plus four stat strings (hp, mp, atk, defend). The
/// stats are kept only in the form JHCodeUtil.Encrypt returns and are handed back through
/// JHCodeUtil.Decrypt by the getters, with the same key each time. PropItem parses the getter
/// results with int.Parse, so the stats are expected to be integer strings.
/// </summary>
public class PropInfo
{
    public string id;
    public string name;
    public string type;
    public string des;
    public string eff;
    public string exception;
    private string hp;
    private string mp;
    private string atk;
    private string defend;

    /// <summary>
    /// description is stored as des. PropItem passes eff to ShowEffect as the effect name and shows
    /// exception when a targeted use fails.
    /// </summary>
    public PropInfo(string id, string name, string type, string description, string eff, string exception, string hp, string mp, string atk, string defend)
    {
        this.id = id;
        this.name = name;
        this.type = type;
        this.des = description;
        this.eff = eff;
        this.exception = exception;
        this.hp = JHCodeUtil.Encrypt(hp, "PLACEHOLDER_KEY1");
        this.mp = JHCodeUtil.Encrypt(mp, "PLACEHOLDER_KEY1");
        this.atk = JHCodeUtil.Encrypt(atk, "PLACEHOLDER_KEY1");
        this.defend = JHCodeUtil.Encrypt(defend, "PLACEHOLDER_KEY1");
    }

    public string getHp()
    {
        return JHCodeUtil.Decrypt(this.hp, "PLACEHOLDER_KEY1");
    }

    public string getMp()
    {
        return JHCodeUtil.Decrypt(this.mp, "PLACEHOLDER_KEY1");
    }

    public string getAtk()
    {
        return JHCodeUtil.Decrypt(this.atk, "PLACEHOLDER_KEY1");
    }

    public string getDefend()
    {
        return JHCodeUtil.Decrypt(this.defend, "PLACEHOLDER_KEY1");
    }
}
