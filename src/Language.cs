/*
 * Returns the review-for-coins prompts in the player's system language: the three Chinese values
 * share one text, Japanese has its own, and every other language falls back to English.
 */
using UnityEngine;

/// <summary>
/// Texts picked by the system language the way ShowByLanguage picks: Chinese, Japanese, else
/// English.
/// </summary>
public static class Language
{
    public static string PJToGetCoins()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                return "评价游戏领取金币";
            case SystemLanguage.Japanese:
                return "レビューしてコインをもらう";
            default:
                return "Rate the game to get coins";
        }
    }

    /// <summary>
    /// Same language choice as PJToGetCoins.
    /// </summary>
    public static string PJToIfYouLike()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                return "喜欢就给个好评吧";
            case SystemLanguage.Japanese:
                return "気に入ったらレビューしてね";
            default:
                return "Rate the game if you like it";
        }
    }
}
