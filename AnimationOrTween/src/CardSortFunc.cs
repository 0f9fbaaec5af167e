/*
 * Supplies an IComparer over CardInfo for sorting hand cards. Compare checks four keys on
 * dCardInfo in turn and moves to the next key only when the current one ties.
 */
using System.Collections.Generic;

using ixlabex;



public class CardSortFunc : IComparer<CardInfo>
{

    #region IComparer Member

    /// <summary>
    /// Orders by cost ascending, then rarity, race and ID descending. A null sorts before any card.
    /// </summary>
    public int Compare(CardInfo x, CardInfo y)
    {
        
        if (x == null && y == null)
        {
            return 0;
        }
        if (x == null)
            return -1;
        if (y == null)
            return 1;
        //费用低的排在左侧
        if (x.dCardInfo.Cost > y.dCardInfo.Cost)
            return 1;
        else if (x.dCardInfo.Cost < y.dCardInfo.Cost)
            return -1;
        else
        {
            if (x.dCardInfo.稀有度 > y.dCardInfo.稀有度)
            {
                return -1;
            }
            else if (x.dCardInfo.稀有度 < y.dCardInfo.稀有度)
            {
                return 1;
            }
        }
        // This is reached only when cost and rarity both tie. For example, two cost-3 cards of
        // equal rarity with 种族 2 and 1 put the 种族 2 card first.
        if (x.dCardInfo.种族 > y.dCardInfo.种族)
            return -1;
        else if (x.dCardInfo.种族 < y.dCardInfo.种族)
            return 1;
        else
        {
            if (x.dCardInfo.ID > y.dCardInfo.ID)
                return -1;
            else if (x.dCardInfo.ID < y.dCardInfo.ID)
                return 1;
            else
                return 0;
        }
    }

    #endregion
}
