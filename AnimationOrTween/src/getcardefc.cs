/*
 * A card image waits fltdelay seconds, flies straight from its position at 初始化 to edpos over
 * destime seconds, and then destroys itself. 初始化 loads the card's sprite by ID, applies its icon
 * scale and offset, and copies the sprite to sr when one is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class getcardefc : MonoBehaviour
{
    public float destime;
    public float fltdelay = 0;
    public Image sp;
    public SpriteRenderer sr;
    private bool flying;
    private float flytime;
    private Vector2 stpos;
    private Vector2 edpos;

    void Update()
    {
        if (flying)
        {
            if (flytime > destime)
            {
                Destroy(gameObject);
                transform.position = edpos;
                return;
            }
            transform.position = Vector2.Lerp(stpos, edpos, flytime / destime);
            // Assigning a Vector2 to position zeroes z, so local z is put back at -40.
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -40);
            flytime += Time.deltaTime;
        }
        else
        {
            if (fltdelay < 0)
            {
                flying = true;
            }
            fltdelay -= Time.deltaTime;
        }
    }

    internal void 初始化(int iD, Vector2 ed)
    {
        edpos = ed;
        dCard dat = DBtools.GetCardMod(iD);
        sp.sprite = DataDB.UseSprite(dat.图片精灵);
        if (sr)
        {
            sr.sprite = sp.sprite;
        }
        sp.SetNativeSize();
        sp.transform.localScale = Vector3.one * (1 + dat.ICON缩放比例);
        sp.transform.localPosition = new Vector3(dat.ICON偏移X, dat.ICON偏移Y, 0);

        stpos = transform.position;
    }
}
