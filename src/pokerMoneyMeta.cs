/*
 * Keeps the stake only as UILabel text: with comma grouping, 1234.6 is shown as "1,235" and
 * GetStakeMoney parses that back to 1235.
 */
using UnityEngine;
using System;

public class pokerMoneyMeta : MonoBehaviour
{

    public GameObject StakeMoney;
    public GameObject StakeMoneyLogo;

    public void SetStakeMoney(double money)
    {
        StakeMoney.GetComponent<UILabel>().text = String.Format("{0:n0}", money);
    }

    public double GetStakeMoney()
    {
        double money = Convert.ToDouble(StakeMoney.GetComponent<UILabel>().text);
        return money;
    }
}
