using UnityEngine;

/// <summary>
/// Serializable so each stage can set both conditions in the inspector. value is the threshold, and
/// its unit depends on condition.
/// </summary>
[System.Serializable]
public struct AchievementsCondition
{
    public enum Conditions
    {
        NotUse,  // 미사용
        MinPlayTime,   // 플레이 타임 체크
        MinUseBullet,   // 총알 사용갯수 체크
        MaxKillEnemy,   // 보스주격 때 몬스터 처치
        MinDie, // 죽은 횟수 체크
        GetHiddenItem  // 숨겨진 아이템 담았는 갯수 체크
    }
    public Conditions condition;
    public float value;
    public bool isWin;


    /// <summary>
    /// This is the display label for the condition. A number outside the enum gives an empty
    /// string.
    /// </summary>
    public string GetTitleText()
    {
        switch (condition)
        { 
            case Conditions.NotUse:
                return "NotUse";
            case Conditions.MinPlayTime:
                return "Min Play Time";
            case Conditions.MinUseBullet:
                return "Min Use Bullet";
            case Conditions.MaxKillEnemy:
                return "Max Kill Enemy";
            case Conditions.MinDie:
                return "Min Die";
            case Conditions.GetHiddenItem:
                return "Get Hidden Item";
            default:
                return string.Empty;
        }
    }
}
