/*
 * Holds a dCard record alongside settable integer properties, with no logic or validation.
 */
using DataTool;
using Svr;


public class CardInfo
{
    public dCard dCardInfo;

    public CardInfo() { }
   
    public int CardNum { get; set; }
    public int hasNum { get; set; }

    public int 攻击 { get; set; }

    public int 生命 { get; set; }
    
}
