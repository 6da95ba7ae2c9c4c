/*
 * Adds currency through the RewardedVideoController and saves the new balance to PlayerPrefs under
 * shopcurrency; Start refreshes the currency display.
 */
using UnityEngine;

public class MoneyManager : MonoBehaviour {

    public static MoneyManager I;

    public RewardedVideoController rc;

    private void Awake()
    {
        I = this;
    }

    public void IncreaseMoney(int money)
    {
        rc.AddCurrency(money, -1);
        Save();
    }

    public void Save()
    {
        PlayerPrefs.SetInt("shopcurrency", rc.currency);
    }

    void Load()
    {
        rc.currency = PlayerPrefs.GetInt("shopcurrency",0);
        rc.UpdateCurrencyUI();
    }

    void Start()
    {
        rc.UpdateCurrencyUI();
    }

    void Update()
    {
    }
}
