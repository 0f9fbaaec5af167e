/*
 * Shows one icon per unit ability and plays a one-shot "BANG" animator trigger when an ability's
 * on/off state changes while the same data object stays displayed. 刷新 first sets every icon's
 * visibility from the data's counts, where a positive count means shown. It then compares those
 * states with the cached booleans. When the data object differs from the cached one, it only
 * records the states and returns, so switching units plays no animation. 隐藏 hides every icon and
 * clears the cached data, so the next 刷新 call records a fresh baseline.
 */
using UnityEngine;

public class AbiIconZone : MonoBehaviour
{

    public GameObject 先攻;

    public GameObject 践踏;

    public GameObject 护甲;

    public GameObject 辟邪;

    public GameObject 帷幕;

    public GameObject 回命;

    public GameObject 沉默;

    public GameObject 连击;

    public GameObject 协战;

    public GameObject 亡语;

    public GameObject 守军;

    public GameObject 触发式异能;

    public GameObject 传承;

    public Animator 获得先攻;

    public Animator 获得践踏;

    public Animator 获得护甲;

    public Animator 获得辟邪;

    public Animator 获得帷幕;

    public Animator 获得回命;

    public Animator 获得沉默;

    public Animator 获得连击;

    public Animator 获得协战;

    public Animator 获得亡语;

    public Animator 获得守军;

    public Animator 获得触发式异能;

    public Animator 获得传承;


    /// <summary>
    /// Cached on/off states from the last 刷新 call. They are compared against the new data to detect
    /// changes, and each one is updated right after its trigger fires.
    /// </summary>
    bool old先攻;

    bool old践踏;

    bool old护甲;

    bool old辟邪;

    bool old帷幕;

    bool old回命;

    bool old沉默;

    bool old连击;

    bool old协战;

    bool old亡语;

    bool old守军;

    bool old传承;

    bool old触发式异能;

    /// <summary>
    /// Data object shown last, compared with != to decide between recording a baseline and
    /// animating changes; null after 隐藏 or before the first 刷新.
    /// </summary>
    UnitData old数据;

    internal void 隐藏()
    {
        this.先攻.SetActive(false);
        this.践踏.SetActive(false);
        this.护甲.SetActive(false);
        this.辟邪.SetActive(false);
        this.帷幕.SetActive(false);
        this.回命.SetActive(false);
        this.沉默.SetActive(false);
        this.连击.SetActive(false);
        this.协战.SetActive(false);
        this.亡语.SetActive(false);
        this.守军.SetActive(false);
        this.传承.SetActive(false);
        this.触发式异能.SetActive(false);
        this.old数据 = null;
    }

    /// <summary>
    /// Visibility is always refreshed from the current data; the cached states only decide whether
    /// triggers fire.
    /// </summary>
    internal void 刷新(UnitData 数据)
    {
        this.先攻.SetActive(数据.先攻 > 0);
        this.践踏.SetActive(数据.践踏 > 0);
        this.护甲.SetActive(数据.普攻护甲 > 0);
        this.辟邪.SetActive(数据.辟邪 > 0);
        this.帷幕.SetActive(数据.帷幕 > 0);
        this.回命.SetActive(数据.回命 > 0);
        this.沉默.SetActive(数据.沉默 > 0);
        this.连击.SetActive(数据.额外攻击次数 > 0);
        this.协战.SetActive(数据.协战 > 0);
        this.亡语.SetActive(数据.亡语 > 0);
        // The 守军 icon is also shown when 攻击 is zero or less, so data with 守军 0 and 攻击 0 still
        // shows it.
        this.守军.SetActive(数据.守军 > 0 || !(数据.攻击 > 0));
        this.传承.SetActive(数据.传承 > 0);
        this.触发式异能.SetActive(数据.触发式异能 > 0);


        // A different or first data object only records its states here and returns without
        // triggering any animation.
        if (this.old数据 == null || (this.old数据 != 数据))
        {
            this.old数据 = 数据;


            this.old先攻 = 数据.先攻 > 0;

            this.old践踏 = 数据.践踏 > 0;
            this.old护甲 = 数据.普攻护甲 > 0;
            this.old辟邪 = 数据.辟邪 > 0;
            this.old帷幕 = 数据.帷幕 > 0;
            this.old回命 = 数据.回命 > 0;
            this.old沉默 = 数据.沉默 > 0;
            this.old连击 = 数据.额外攻击次数 > 0;
            this.old协战 = 数据.协战 > 0;
            this.old亡语 = 数据.亡语 > 0;
            this.old守军 = 数据.守军 > 0 || !(数据.攻击 > 0);
            this.old传承 = 数据.传承 > 0;
            this.old触发式异能 = 数据.触发式异能 > 0;
            return;
        }

        // The trigger fires on any change, lost as well as gained: 先攻 going from 1 to 0 also plays
        // the animation.
        if (this.old先攻 != 数据.先攻 > 0)
        {
            this.获得先攻.SetTrigger("BANG");
            this.old先攻 = 数据.先攻 > 0;
        }
        if (this.old践踏 != 数据.践踏 > 0)
        {
            this.获得践踏.SetTrigger("BANG");
            this.old践踏 = 数据.践踏 > 0;
        }

        if (this.old护甲 != 数据.普攻护甲 > 0)
        {
            this.获得护甲.SetTrigger("BANG");
            this.old护甲 = 数据.普攻护甲 > 0;
        }

        if (this.old辟邪 != 数据.辟邪 > 0)
        {
            this.获得辟邪.SetTrigger("BANG");
            this.old辟邪 = 数据.辟邪 > 0;
        }
        if (this.old帷幕 != 数据.帷幕 > 0)
        {
            this.获得帷幕.SetTrigger("BANG");
            this.old帷幕 = 数据.帷幕 > 0;
        }

        if (this.old回命 != 数据.回命 > 0)
        {
            this.获得回命.SetTrigger("BANG");
            this.old回命 = 数据.回命 > 0;
        }

        if (this.old沉默 != 数据.沉默 > 0)
        {
            this.获得沉默.SetTrigger("BANG");
            this.old沉默 = 数据.沉默 > 0;
        }

        if (this.old连击 != 数据.额外攻击次数 > 0)
        {
            this.获得连击.SetTrigger("BANG");
            this.old连击 = 数据.额外攻击次数 > 0;
        }

        if (this.old协战 != 数据.协战 > 0)
        {
            this.获得协战.SetTrigger("BANG");
            this.old协战 = 数据.协战 > 0;
        }
        if (this.old亡语 != 数据.亡语 > 0)
        {
            this.获得亡语.SetTrigger("BANG");
            this.old亡语 = 数据.亡语 > 0;
        }
        // Uses the same combined condition as the icon, so the cache and the icon agree.
        if (this.old守军 != (数据.守军 > 0 || !(数据.攻击 > 0)))
        {
            this.获得守军.SetTrigger("BANG");
            this.old守军 = 数据.守军 > 0 || !(数据.攻击 > 0);
        }

        if (this.old传承 != 数据.传承 > 0)
        {
            this.获得传承.SetTrigger("BANG");
            this.old传承 = 数据.传承 > 0;
        }

        if (this.old触发式异能 != 数据.触发式异能 > 0)
        {
            this.获得触发式异能.SetTrigger("BANG");
            this.old触发式异能 = 数据.触发式异能 > 0;
        }
    }
}
