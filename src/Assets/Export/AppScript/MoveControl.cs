// MoveControl: the battle animator of PKControl: the fighters on both sides, their HP/MP bars and idle tweens,
// and the playing of one round of the battle log (attack, evolution, summon, damage numbers, skill names, death).
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using LitJson;

using DG.Tweening;

/// <summary>
/// Each side has up to nine slots (weiZhiCount). The per-side image, HP slider, MP slider,
/// idle-sequence and weapon lists are parallel and indexed by pkPostion - 1, so every pkPostion
/// from the battle data is 1-based.
/// </summary>
public class MoveControl : MonoBehaviour
{
    /// <summary>
    /// Raised at the end of startAttack's timeline and of zhaohuanSkilss, so a listener can move on
    /// to the next action.
    /// </summary>
    public delegate void AnimOverHandle();
    public event AnimOverHandle animOver;

    public Transform leftParent;
    public Transform rightParent;
    public List<Image> lefts = new List<Image>();
    public List<Image> rights = new List<Image>();
    public List<Slider> leftXueTiaos = new List<Slider>();
    public List<Slider> rightXueTiaos = new List<Slider>();
    public List<Slider> leftMoTiaos = new List<Slider>();
    public List<Slider> rightMoTiaos = new List<Slider>();
    /// <summary>
    /// Looping idle "breathing" sequences, one per slot, built paused by resetSide; summon and
    /// death pause or resume them by pkPostion - 1.
    /// </summary>
    public List<Sequence> leftAdleList = new List<Sequence>();
    public List<Sequence> rightAdleList = new List<Sequence>();
    /// <summary>
    /// Weapon string per slot; resetSide sets every entry to "zhuang", which startAttack treats as
    /// melee, as it does an empty value.
    /// </summary>
    public List<string> LeftsWuQi = new List<string>();
    public List<string> RightsWuQi = new List<string>();
    /// <summary>
    /// Maps a slot image to the monster model id that changeGw gave it; setDeath removes the entry.
    /// </summary>
    public Dictionary<Image, string> lostModles = new Dictionary<Image, string>();
    /// <summary>
    /// Effect prefabs looked up by name in playEffect. init and pkDispose clear this, so it must be
    /// filled after init or no effects play.
    /// </summary>
    public Dictionary<string, PkEffect> tempEffectRes = new Dictionary<string, PkEffect>();
    /// <summary>
    /// Buff prefabs keyed by a buff's "bfRes"; addBuffTo falls back to a bare GameObject when the
    /// key is absent.
    /// </summary>
    public Dictionary<string, GameObject> tempBuffRes = new Dictionary<string, GameObject>();

    const int weiZhiCount = 9;
    /// <summary>
    /// Home position and scale are recorded the first time resetSide sees an image and are never
    /// overwritten, so every later reset returns to that first state.
    /// </summary>
    Dictionary<Image, Vector3> homePos = new Dictionary<Image, Vector3>();
    Dictionary<Image, Vector3> homeScale = new Dictionary<Image, Vector3>();
    /// <summary>
    /// Every tween passed through keep, so killTweens can stop all pending animation at once.
    /// </summary>
    List<Tween> runTweens = new List<Tween>();
    Shanghai shanghaiRes;
    ShangNumber shangNumberRes;
    SKillName skNameRes;

    /// <summary>
    /// Slots must be found before resetSide so it has images to reset; resources are cleared
    /// afterwards, so effect and buff prefabs have to be registered after this call.
    /// </summary>
    public void init()
    {
        findWeiZhi(leftParent, lefts, leftXueTiaos, leftMoTiaos);
        findWeiZhi(rightParent, rights, rightXueTiaos, rightMoTiaos);
        killTweens();
        resetSide(lefts, leftXueTiaos, leftMoTiaos, leftAdleList, LeftsWuQi, leftParent, true);
        resetSide(rights, rightXueTiaos, rightMoTiaos, rightAdleList, RightsWuQi, rightParent, true);
        lostModles.Clear();
        tempEffectRes.Clear();
        tempBuffRes.Clear();
    }

    /// <summary>
    /// Same reset as init but no idle sequences are built, so the idle lists stay empty and summon
    /// or death code that indexes them throws until init runs again.
    /// </summary>
    public void pkDispose()
    {
        killTweens();
        resetSide(lefts, leftXueTiaos, leftMoTiaos, leftAdleList, LeftsWuQi, leftParent, false);
        resetSide(rights, rightXueTiaos, rightMoTiaos, rightAdleList, RightsWuQi, rightParent, false);
        lostModles.Clear();
        tempEffectRes.Clear();
        tempBuffRes.Clear();
    }

    /// <summary>
    /// Starts from the current list count, so repeated calls only append. Slot i is child i, or a
    /// child named i+1 once children run out; e.g. with 6 children, slots 0–5 come by index, then
    /// Find("7"), and the first missing name stops the loop. Each slot gets an Image and BuffModel
    /// if it lacks them.
    /// </summary>
    void findWeiZhi(Transform parent, List<Image> imgs, List<Slider> xueTiaos, List<Slider> moTiaos)
    {
        if (parent == null)
        {
            return;
        }
        for (int i = imgs.Count; i < weiZhiCount; i++)
        {
            Transform slot = i < parent.childCount ? parent.GetChild(i) : parent.Find((i + 1).ToString());
            if (slot == null)
            {
                break;
            }
            Image img = slot.GetComponent<Image>();
            if (img == null)
            {
                img = slot.gameObject.AddComponent<Image>();
            }
            if (img.GetComponent<BuffModel>() == null)
            {
                img.gameObject.AddComponent<BuffModel>();
            }
            imgs.Add(img);
        }
        // HP and MP sliders are looked up under "shengming" and "mofa"; a missing one is stored as
        // null so the lists stay aligned with imgs.
        for (int i = xueTiaos.Count; i < imgs.Count; i++)
        {
            Transform tf = imgs[i].transform.Find("shengming");
            xueTiaos.Add(tf == null ? null : tf.GetComponent<Slider>());
        }
        for (int i = moTiaos.Count; i < imgs.Count; i++)
        {
            Transform tf = imgs[i].transform.Find("mofa");
            moTiaos.Add(tf == null ? null : tf.GetComponent<Slider>());
        }
    }

    void resetSide(List<Image> imgs, List<Slider> xueTiaos, List<Slider> moTiaos, List<Sequence> adleList, List<string> wuQis, Transform parent, bool newAdle)
    {
        wuQis.Clear();
        foreach (Sequence s in adleList)
        {
            if (s != null)
            {
                s.Kill();
            }
        }
        adleList.Clear();
        for (int i = 0; i < imgs.Count; i++)
        {
            Image img = imgs[i];
            // Added before the null check so the weapon list stays index-aligned with imgs even
            // for empty slots.
            wuQis.Add("zhuang");
            if (img == null)
            {
                continue;
            }
            RectTransform rt = img.rectTransform;
            // Kills tweens on both the transform and the image, so an interrupted fade or move
            // can't overwrite the restored values.
            rt.DOKill();
            img.DOKill();
            if (!homePos.ContainsKey(img))
            {
                homePos[img] = rt.localPosition;
                homeScale[img] = rt.localScale;
            }
            rt.localPosition = homePos[img];
            rt.localScale = homeScale[img];
            Vector3 sc = homeScale[img];
            img.color = Color.white;
            img.gameObject.SetActive(false);
            // Slots start hidden; the battle code shows the fighters it places.
            if (i < xueTiaos.Count && xueTiaos[i] != null)
            {
                xueTiaos[i].gameObject.SetActive(false);
            }
            if (i < moTiaos.Count && moTiaos[i] != null)
            {
                moTiaos[i].gameObject.SetActive(false);
            }
            // getShadow takes a 1-based position, hence i + 1.
            Transform shadow = getShadow(parent, i + 1);
            if (shadow != null)
            {
                shadow.gameObject.SetActive(false);
            }
            // Idle tween stretches y by 4% over 0.8s and back, looping forever; e.g. home scale
            // (1,1,1) goes to (1,1.04,1). Auto-kill is off and it starts paused so it can be
            // paused and replayed many times.
            if (newAdle)
            {
                Sequence adle = DOTween.Sequence();
                adle.Append(rt.DOScale(new Vector3(sc.x, sc.y * 1.04f, sc.z), 0.8f).SetEase(Ease.InOutSine));
                adle.Append(rt.DOScale(sc, 0.8f).SetEase(Ease.InOutSine));
                adle.SetLoops(-1).SetAutoKill(false).Pause();
                adleList.Add(adle);
            }
        }
    }

    void killTweens()
    {
        foreach (Tween t in runTweens)
        {
            t.Kill();
        }
        runTweens.Clear();
    }

    /// <summary>
    /// Drops finished tweens before adding, so the list doesn't grow across a long battle.
    /// </summary>
    Tween keep(Tween t)
    {
        runTweens.RemoveAll(x => !x.IsActive());
        runTweens.Add(t);
        return t;
    }

    void fireAnimOver()
    {
        if (animOver != null)
        {
            animOver();
        }
    }

    /// <summary>
    /// Timeline: wait time, optional skill name plus 0.5s, approach 0.3s, hit, 0.4s, melee return
    /// 0.3s, final 0.3s, then animOver. E.g. a melee skill attack with time 0 raises animOver after
    /// 0.5+0.3+0.4+0.3+0.3 = 1.8s. attacker is a 1-based slot.
    /// </summary>
    public void startAttack(float time, int attacker, JsonData attack, JsonData defend, bool isPlayer2)
    {
        Image gjImg = getImg(isPlayer2, attacker);
        RectTransform gjRt = gjImg.rectTransform;
        List<JsonData> bgjList = new List<JsonData>();
        // defend may be an array of targets or one object; null or empty gives no targets, so the
        // attacker doesn't move and attackHit only updates the attacker.
        if (defend != null && defend.IsArray)
        {
            for (int i = 0; i < defend.Count; i++)
            {
                bgjList.Add(defend[i]);
            }
        }
        else if (defend != null && defend.Count > 0)
        {
            bgjList.Add(defend);
        }
        string skName = JHJsonUtils.optionString(attack, "skName");
        string skId = JHJsonUtils.optionString(attack, "skId");
        string wuQi = (isPlayer2 ? RightsWuQi : LeftsWuQi)[attacker - 1];
        bool jinZhan = string.IsNullOrEmpty(wuQi) || wuQi == "zhuang";
        Vector3 home = gjRt.position;
        // Only the first target decides where the attacker moves; its side comes from its "p",
        // falling back to the side opposite the attacker.
        Image mubiao = bgjList.Count > 0 ? getImg(isRightOf(bgjList[0], !isPlayer2), JHJsonUtils.optionInt(bgjList[0], "pkPostion")) : null;

        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(time);
        if (!string.IsNullOrEmpty(skName))
        {
            seq.AppendCallback(() => showSkilName(skName, skId, gjRt.position));
            seq.AppendInterval(0.5f);
        }
        if (mubiao != null && jinZhan)
        {
            seq.AppendCallback(() =>
            {
                // home is re-read when the move starts, and the return closure captures the same
                // variable, so the attacker comes back to where it stood then. Lerp 0.8 stops 80%
                // of the way to the target.
                home = gjRt.position;
                gjRt.DOMove(Vector3.Lerp(home, mubiao.rectTransform.position, 0.8f), 0.3f).SetEase(Ease.InQuad);
            });
            seq.AppendInterval(0.3f);
        }
        else if (mubiao != null)
        {
            // Ranged attackers stay put and send a projectile effect instead.
            seq.AppendCallback(() => guiJi(gjRt, mubiao.rectTransform, 0.3f));
            seq.AppendInterval(0.3f);
        }
        seq.AppendCallback(() => attackHit(gjImg, attacker, attack, bgjList, isPlayer2, skId));
        seq.AppendInterval(0.4f);
        if (mubiao != null && jinZhan)
        {
            seq.AppendCallback(() => gjRt.DOMove(home, 0.3f));
            seq.AppendInterval(0.3f);
        }
        seq.AppendInterval(0.3f);
        seq.AppendCallback(fireAnimOver);
        keep(seq);
    }

    void attackHit(Image gjImg, int attacker, JsonData attack, List<JsonData> bgjList, bool isPlayer2, string skId)
    {
        // Uses the skill's own effect when its prefab is loaded, else "namalAttick".
        string effName = !string.IsNullOrEmpty(skId) && tempEffectRes.ContainsKey(skId) ? skId : "namalAttick";
        for (int i = 0; i < bgjList.Count; i++)
        {
            JsonData d = bgjList[i];
            bool isRight = isRightOf(d, !isPlayer2);
            int pkPostion = JHJsonUtils.optionInt(d, "pkPostion");
            Image img = getImg(isRight, pkPostion);
            Slider xue = getXue(isRight, pkPostion);
            Slider mo = getMo(isRight, pkPostion);
            playEffect(effName, img.rectTransform, 1.5f);
            // Keys are applied only when present, so a target entry without "shengming" gets
            // effects and buffs but no number or death.
            if (hasKey(d, "mofa"))
            {
                mo.value = JHJsonUtils.optionInt(d, "mofa");
            }
            JsonData addBuff = JHJsonUtils.optionJson(d, "addBuff");
            if (addBuff != null)
            {
                for (int j = 0; j < addBuff.Count; j++)
                {
                    addBuffTo(img, pkPostion, addBuff[j]);
                }
            }
            if (!hasKey(d, "shengming"))
            {
                continue;
            }
            int shengming = JHJsonUtils.optionInt(d, "shengming");
            // A value above the current slider means healing, which gets no knockback; damage
            // pushes back 20. E.g. slider 100, shengming 70: damage, knockback 20. Numbers for
            // target i are delayed i*0.1s so they don't overlap.
            bool isJiaXue = shengming > (int)xue.value;
            showShanghai(isRight, JHJsonUtils.optionString(d, "sh"), img.rectTransform, xue, shengming, JHJsonUtils.optionInt(d, "isBaoji") == 1, false, i * 0.1f, isJiaXue, false, isJiaXue ? 0f : 20f);
            // Any value below 1 counts as death, started 0.5s later.
            if (shengming < 1)
            {
                setDeath(xue, mo, img, JHJsonUtils.optionInt(d, "isZhaoHuan"), 0.5f, pkPostion, isRight);
            }
        }

        // The attacker's side is isPlayer2 (true = right), unlike targets, which read "p".
        bool gjRight = isPlayer2;
        Slider gjXue = getXue(gjRight, attacker);
        Slider gjMo = getMo(gjRight, attacker);
        if (hasKey(attack, "mofa"))
        {
            gjMo.value = JHJsonUtils.optionInt(attack, "mofa");
        }
        if (hasKey(attack, "jh"))
        {
            setJhTxt(gjXue, JHJsonUtils.optionString(attack, "jh"));
        }
        if (hasKey(attack, "shengming"))
        {
            int shengming = JHJsonUtils.optionInt(attack, "shengming");
            // The attacker's own HP change is shown as a number after 0.2s; e.g. slider 50,
            // shengming 65 gives bian 15, shown as a heal of 15.
            int bian = shengming - (int)gjXue.value;
            if (bian != 0)
            {
                showShanghai(gjRight, Mathf.Abs(bian).ToString(), gjImg.rectTransform, gjXue, shengming, false, false, 0.2f, bian > 0);
            }
            if (shengming < 1)
            {
                setDeath(gjXue, gjMo, gjImg, JHJsonUtils.optionInt(attack, "isZhaoHuan"), 0.5f, attacker, gjRight);
            }
        }
    }

    /// <summary>
    /// Transformation: after time, plays "jh", fades the slot out over 0.4s, swaps the sprite to
    /// model isChangeGuai at 90% of native size, fades back in, then continues as a summon or as a
    /// normal attack with the same data.
    /// </summary>
    public IEnumerator changeGw(float time, int gongji, int isChangeGuai, JsonData bgjData, bool isPlayer2, JsonData dataObj, bool isZhaohuan)
    {
        yield return new WaitForSeconds(time);
        bool isRight = isPlayer2;
        Image img = getImg(isRight, gongji);
        playEffect("jh", img.rectTransform, 1.5f);
        keep(img.DOFade(0f, 0.4f));
        yield return new WaitForSeconds(0.4f);
        string mid = isChangeGuai.ToString();
        // Records the new model id for this slot; setDeath forgets it.
        lostModles[img] = mid;
        img.overrideSprite = JhUtils.getMonseterModel(mid);
        img.SetNativeSize();
        img.rectTransform.sizeDelta = new Vector2(img.rectTransform.sizeDelta.x * 0.9f, img.rectTransform.sizeDelta.y * 0.9f);
        keep(img.DOFade(1f, 0.4f));
        // Covers the 0.4s fade-in plus a short pause before the follow-up action.
        yield return new WaitForSeconds(0.6f);
        if (isZhaohuan)
        {
            yield return zhaohuanSkilss(0f, gongji, isPlayer2, dataObj);
        }
        else
        {
            startAttack(0f, gongji, dataObj, bgjData, isPlayer2);
        }
    }

    /// <summary>
    /// Summon: shows the skill name and a charge effect, updates MP, then after 0.5s adds each
    /// "guaiWuInfo" entry to the scene through AppGlobal.UM.PC and pops its slot from zero scale.
    /// animOver fires 0.8s after the pops start.
    /// </summary>
    public IEnumerator zhaohuanSkilss(float time, int gongji, bool isPlayer2, JsonData dataObj)
    {
        yield return new WaitForSeconds(time);
        Image gjImg = getImg(isPlayer2, gongji);
        string skName = JHJsonUtils.optionString(dataObj, "skName");
        if (!string.IsNullOrEmpty(skName))
        {
            showSkilName(skName, JHJsonUtils.optionString(dataObj, "skId"), gjImg.rectTransform.position);
        }
        playEffect("XuLiEffect", gjImg.rectTransform, 1f);
        if (hasKey(dataObj, "mofa"))
        {
            getMo(isPlayer2, gongji).value = JHJsonUtils.optionInt(dataObj, "mofa");
        }
        yield return new WaitForSeconds(0.5f);
        JsonData zhList = JHJsonUtils.optionJson(dataObj, "guaiWuInfo");
        if (zhList != null)
        {
            for (int i = 0; i < zhList.Count; i++)
            {
                JsonData info = zhList[i];
                // Summoned units default to the caster's side when "p" is missing.
                bool isRight = isRightOf(info, isPlayer2);
                int pkPostion = JHJsonUtils.optionInt(info, "pkPostion");
                AppGlobal.UM.PC.addMonsToSence(info);
                Image img = getImg(isRight, pkPostion);
                // Needs the idle sequences built by init; the idle loop resumes only once the
                // pop-in completes, so breathing doesn't fight the scale tween.
                Sequence adle = (isRight ? rightAdleList : leftAdleList)[pkPostion - 1];
                adle.Pause();
                img.color = Color.white;
                img.rectTransform.localScale = Vector3.zero;
                keep(img.rectTransform.DOScale(getHomeScale(img), 0.4f).SetEase(Ease.OutBack).OnComplete(() => adle.Play()));
                playEffect("weiYi", img.rectTransform, 1f);
            }
        }
        yield return new WaitForSeconds(0.8f);
        fireAnimOver();
    }

    /// <summary>
    /// Plays the passive effect and skill name on the slot at pkPostion, on the left when isLeft is
    /// true.
    /// </summary>
    public void showJiangLin(int pkPostion, JsonData sk, bool isLeft)
    {
        Image img = getImg(!isLeft, pkPostion);
        BeiDongEffect(img.rectTransform);
        showSkilName(JHJsonUtils.optionString(sk, "skName"), JHJsonUtils.optionString(sk, "skId"), img.rectTransform.position);
    }

    public void BeiDongEffect(RectTransform img)
    {
        playEffect("beiDong", img, 1f);
    }

    public IEnumerator showSkNameTool(float time, Vector3 pos, string skName, string skId)
    {
        yield return new WaitForSeconds(time);
        showSkilName(skName, skId, pos);
    }

    /// <summary>
    /// The prefab is loaded from Resources once and reused; each label is parented under this
    /// component rather than the slot and placed at the given world position.
    /// </summary>
    public void showSkilName(string skName, string skId, Vector3 pos)
    {
        if (skNameRes == null)
        {
            skNameRes = Resources.Load<SKillName>("share/SKillName");
        }
        SKillName sn = Instantiate(skNameRes);
        sn.transform.SetParent(transform, false);
        sn.transform.position = pos;
        sn.showSkNmae(skName, skId);
    }

    /// <summary>
    /// All work runs after delay inside a kept sequence, so killTweens also cancels numbers still
    /// waiting. A non-numeric shanghai shows 0 and negatives show their absolute value.
    /// </summary>
    public void showShanghai(bool isRight, string shanghai, RectTransform target, Slider xueTiao, int shengming, bool isBaoji, bool isZhongdu, float delay, bool isJiaXue, bool isMofa = false, float jiTui = 0f, bool isChiXu = false)
    {
        keep(DOTween.Sequence().AppendInterval(delay).AppendCallback(() =>
        {
            if (target == null)
            {
                return;
            }
            double shu;
            if (!double.TryParse(shanghai, out shu))
            {
                shu = 0;
            }
            // Both number prefabs are loaded together on first use; isMofa switches to the
            // MP-styled digit sets.
            if (shanghaiRes == null)
            {
                shanghaiRes = Resources.Load<Shanghai>("share/Shanghai");
                shangNumberRes = Resources.Load<ShangNumber>("share/ShangNumber");
            }
            Shanghai sh = Instantiate(shanghaiRes);
            sh.transform.SetParent(target.parent, false);
            sh.transform.position = target.position;
            if (shangNumberRes != null)
            {
                sh.numbers = shangNumberRes.numbers;
                sh.shNumbers = isMofa ? shangNumberRes.mfshNumbers : shangNumberRes.shNumbers;
                sh.bjNumbers = isMofa ? shangNumberRes.mfbjNumbers : shangNumberRes.bjNumbers;
                sh.baojiGm = isMofa ? shangNumberRes.mfBaoJiGm : shangNumberRes.baojiGm;
                sh.baojiGmJiaXue = shangNumberRes.baojiGmJiaXue;
                sh.mfBaoJiGm = shangNumberRes.mfBaoJiGm;
            }
            sh.setText((int)System.Math.Abs(shu), isBaoji, !isJiaXue);
            if (xueTiao != null)
            {
                // Continuous effects slide the bar over 0.5s; other hits set it at once.
                if (isChiXu)
                {
                    keep(xueTiao.DOValue(shengming, 0.5f));
                }
                else
                {
                    xueTiao.value = shengming;
                }
            }
            Image img = target.GetComponent<Image>();
            // Flashes red, or green when isZhongdu, then back to white over 0.3s, only for damage
            // on a target that survives.
            if (!isJiaXue && img != null && shengming > 0)
            {
                img.color = isZhongdu ? new Color(0.4f, 1f, 0.4f, 1f) : new Color(1f, 0.4f, 0.4f, 1f);
                keep(img.DOColor(Color.white, 0.3f));
            }
            // Knockback moves right-side slots toward +x and left-side toward -x, then back; e.g.
            // a right slot at x 300 with jiTui 20 goes to 320 in 0.1s and back to 300 in 0.15s.
            if (jiTui > 0f)
            {
                float x = target.localPosition.x;
                Sequence ht = DOTween.Sequence();
                ht.Append(target.DOLocalMoveX(x + (isRight ? jiTui : -jiTui), 0.1f));
                ht.Append(target.DOLocalMoveX(x, 0.15f));
                keep(ht);
            }
        }));
    }

    /// <summary>
    /// HP drops to 0 at once. After time, the idle loop is paused (bounds-checked), the image fades
    /// over 0.5s and summoned units also shrink. The slot is then hidden with its bars, buff icons
    /// and shadow, and its color and scale are restored for reuse; with time 0.5 it disappears at
    /// 1.0s.
    /// </summary>
    public void setDeath(Slider xueTiao, Slider moTiao, Image img, int isZhaoHuan, float time, int pkPostion, bool isRight)
    {
        xueTiao.value = 0;
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(time);
        seq.AppendCallback(() =>
        {
            List<Sequence> adles = isRight ? rightAdleList : leftAdleList;
            if (pkPostion - 1 < adles.Count)
            {
                adles[pkPostion - 1].Pause();
            }
        });
        seq.Append(img.DOFade(0f, 0.5f));
        if (isZhaoHuan != 0)
        {
            seq.Join(img.rectTransform.DOScale(0f, 0.5f));
        }
        seq.AppendCallback(() =>
        {
            img.gameObject.SetActive(false);
            img.color = Color.white;
            img.rectTransform.localScale = getHomeScale(img);
            xueTiao.gameObject.SetActive(false);
            moTiao.gameObject.SetActive(false);
            // LineBg is where addBuffTo puts buff icons, so hiding it clears them from view.
            Transform lineBg = img.transform.Find("LineBg");
            if (lineBg != null)
            {
                lineBg.gameObject.SetActive(false);
            }
            Transform shadow = getShadow(isRight ? rightParent : leftParent, pkPostion);
            if (shadow != null)
            {
                shadow.gameObject.SetActive(false);
            }
            lostModles.Remove(img);
        });
        keep(seq);
    }

    /// <summary>
    /// A buff already on the slot under the same name only has its count updated. Otherwise its
    /// prefab (or a bare object) is created under the slot with BuffData and registered in the
    /// slot's BuffModel; entries with no name are ignored.
    /// </summary>
    void addBuffTo(Image img, int pkPostion, JsonData bf)
    {
        BuffModel bfm = img.GetComponent<BuffModel>();
        string bfName = JHJsonUtils.optionString(bf, "bfName");
        int count = JHJsonUtils.optionInt(bf, "bfCount");
        if (bfm == null || string.IsNullOrEmpty(bfName))
        {
            return;
        }
        if (bfm.buffs.ContainsKey(bfName))
        {
            bfm.buffs[bfName].bfCcount = count;
            return;
        }
        GameObject res;
        GameObject go;
        // A missing "bfRes" becomes "" because a Dictionary lookup with a null key throws.
        if (tempBuffRes.TryGetValue(JHJsonUtils.optionString(bf, "bfRes") ?? "", out res) && res != null)
        {
            go = (GameObject)Instantiate(res);
        }
        else
        {
            go = new GameObject(bfName);
        }
        go.transform.SetParent(img.transform, false);
        BuffData bd = go.AddComponent<BuffData>();
        bd.buffName = bfName;
        bd.bfCcount = count;
        bd.pkPostion = pkPostion;
        Transform iconParent = img.transform.Find("LineBg");
        // The icon goes under LineBg when the slot has one, otherwise directly under the slot.
        bd.initSkImg(JHJsonUtils.optionString(bf, "skId"), iconParent == null ? img.transform : iconParent).SetActive(true);
        bfm.buffs[bfName] = bd;
    }

    void guiJi(RectTransform from, RectTransform to, float t)
    {
        // The effect lives 0.1s longer than its t-second flight so it reaches the target before it
        // is destroyed.
        PkEffect eff = playEffect("guiJi", from, t + 0.1f);
        if (eff != null)
        {
            keep(eff.transform.DOMove(to.position, t));
        }
    }

    /// <summary>
    /// Returns null when the target is null or no prefab is registered under res; callers check for
    /// that. Parenting to the target's parent keeps the effect free of the slot's own scale and
    /// fade tweens, and it is destroyed after life seconds.
    /// </summary>
    PkEffect playEffect(string res, RectTransform target, float life)
    {
        PkEffect prefab;
        if (target == null || !tempEffectRes.TryGetValue(res, out prefab) || prefab == null)
        {
            return null;
        }
        PkEffect eff = Instantiate(prefab);
        eff.transform.SetParent(target.parent, false);
        eff.transform.position = target.position;
        // Coroutines can't start on an inactive object, so audio is played only when the effect is
        // active.
        if (eff.ac != null && eff.gameObject.activeInHierarchy)
        {
            eff.StartCoroutine(eff.showAudio());
        }
        Destroy(eff.gameObject, life);
        return eff;
    }

    /// <summary>
    /// Writes jh into the first child of the "jh" node under the HP bar, if there is one.
    /// </summary>
    void setJhTxt(Slider xueTiao, string jh)
    {
        Transform jhTf = xueTiao.transform.Find("jh");
        if (jhTf != null && jhTf.childCount > 0)
        {
            jhTf.GetChild(0).GetComponent<Text>().text = jh;
        }
    }

    /// <summary>
    /// "p" equal to "2" means right, any other value means left, and a missing "p" uses moRen.
    /// </summary>
    bool isRightOf(JsonData d, bool moRen)
    {
        string p = hasKey(d, "p") ? d["p"].ToString() : "";
        return p == "" ? moRen : p == "2";
    }

    bool hasKey(JsonData d, string key)
    {
        // LitJson's JsonData implements IDictionary when it holds an object, which allows the key
        // check.
        return d != null && d.IsObject && ((IDictionary)d).Contains(key);
    }

    /// <summary>
    /// 1-based position, bounds-checked against the parent's child count; out of range gives null.
    /// </summary>
    Transform getShadow(Transform parent, int pkPostion)
    {
        if (parent == null || pkPostion < 1 || pkPostion > parent.childCount)
        {
            return null;
        }
        return parent.GetChild(pkPostion - 1).Find("Shadow");
    }

    Vector3 getHomeScale(Image img)
    {
        // Images never seen by resetSide fall back to unit scale.
        return homeScale.ContainsKey(img) ? homeScale[img] : Vector3.one;
    }

    /// <summary>
    /// These lookups are 1-based and unchecked: a pkPostion of 0 or beyond the slot count throws.
    /// </summary>
    Image getImg(bool isRight, int pkPostion)
    {
        return (isRight ? rights : lefts)[pkPostion - 1];
    }

    Slider getXue(bool isRight, int pkPostion)
    {
        return (isRight ? rightXueTiaos : leftXueTiaos)[pkPostion - 1];
    }

    Slider getMo(bool isRight, int pkPostion)
    {
        return (isRight ? rightMoTiaos : leftMoTiaos)[pkPostion - 1];
    }
}
