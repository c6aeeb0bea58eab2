/*
 * Enumerates currencies with fixed integer values, and tags each one with a Description attribute
 * that holds a display symbol or word.
 */
namespace RalroLia
{
    public enum SkypeCurrencyType
    {
        [System.ComponentModel.Description("Unknown")]
        currUnknown = -1,
        [System.ComponentModel.Description("€")]
        currEuroCents = 0,
        [System.ComponentModel.Description("US$")]
        currUSDollar = 1,
        [System.ComponentModel.Description("¥")]
        currJapanYen = 2,
        [System.ComponentModel.Description("£")]
        currUKPound = 3,
        [System.ComponentModel.Description("zloty")]
        currPLN = 4,
        [System.ComponentModel.Description("réis")]
        currBRL = 5,
        [System.ComponentModel.Description("kr")]
        currSEK = 6,
        [System.ComponentModel.Description("kroner")]
        currDKK = 7,
        [System.ComponentModel.Description("$")]
        currHKD = 8
    }
}
