/*
 * Checks two achievement conditions set in the inspector against counters on GameManager.me each
 * frame and turns the results into a score count. Update sends each condition to a Check method
 * chosen by its enum and stores the result in that condition's isWin. It then rebuilds
 * ScoreBallCnt from those results. Nothing latches, so a met condition becomes unmet again when
 * the counters move past it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AchievementsManager : MonoBehaviour
{
    public AchievementsCondition AchievementsCondition1;
    public AchievementsCondition AchievementsCondition2;
    /// <summary>
    /// After each Update this is 1 plus the number of met conditions, so it ranges from 1 to 3.
    /// </summary>
    public int ScoreBallCnt = 1;

    private void Start()
    {
        ScoreBallCnt = 1; // 시작시 1씩 주고
        // This only lasts until the first Update, which overwrites isWin on both conditions.
        AchievementsCondition1.isWin = true;
    }

    private void Update()
    {
        bool win = false;
        // NotUse and any unlisted value leave win false, so an unused slot never adds to
        // ScoreBallCnt.
        switch (AchievementsCondition1.condition)
        {
            case AchievementsCondition.Conditions.NotUse:
                win = false;
                break;
            case AchievementsCondition.Conditions.MinPlayTime:
                win = CheckMinPlayTime(AchievementsCondition1);
                break;
            case AchievementsCondition.Conditions.MinUseBullet:
                win = CheckMinUseBullet(AchievementsCondition1);
                break;
            case AchievementsCondition.Conditions.MaxKillEnemy:
                win = CheckMaxKillEnemy(AchievementsCondition1);
                break;
            case AchievementsCondition.Conditions.MinDie:
                win = CheckMinDie(AchievementsCondition1);
                break;
            case AchievementsCondition.Conditions.GetHiddenItem:
                win = CheckGetHiddenItem(AchievementsCondition1);
                break;
            default:  
                win = false;
                break;
        }
        AchievementsCondition1.isWin = win;
        win = false;
        switch (AchievementsCondition2.condition)
        {
            case AchievementsCondition.Conditions.NotUse:
                win = false;
                break;
            case AchievementsCondition.Conditions.MinPlayTime:
                win = CheckMinPlayTime(AchievementsCondition2);
                break;
            case AchievementsCondition.Conditions.MinUseBullet:
                win = CheckMinUseBullet(AchievementsCondition2);
                break;
            case AchievementsCondition.Conditions.MaxKillEnemy:
                win = CheckMaxKillEnemy(AchievementsCondition2);
                break;
            case AchievementsCondition.Conditions.MinDie:
                win = CheckMinDie(AchievementsCondition2);
                break;
            case AchievementsCondition.Conditions.GetHiddenItem:
                win = CheckGetHiddenItem(AchievementsCondition2);
                break;
            default:
                win = false;
                break;
        }
        AchievementsCondition2.isWin = win;
        // Reset to 1 before counting so wins from earlier frames are not added again.
        ScoreBallCnt = 1;
        if (AchievementsCondition1.isWin)
        { ScoreBallCnt += 1; }
        if (AchievementsCondition2.isWin)
        { ScoreBallCnt += 1; }
    }

    /// <summary>
    /// Met while play time is still below value. With value 120 and fGametime 90, the test 120
    /// &lt;= 90 fails and it returns true. At fGametime 120 it returns false.
    /// </summary>
    private bool CheckMinPlayTime(AchievementsCondition AchievementsCondition)
    {
        if (AchievementsCondition.value <= GameManager.me.fGametime)
            return false;
        return true;
    }
    /// <summary>
    /// Met while UseBullet does not exceed value, so equality still counts as met.
    /// </summary>
    private bool CheckMinUseBullet(AchievementsCondition AchievementsCondition)
    {
        if (AchievementsCondition.value < GameManager.me.UseBullet)
            return false;
        return true;
    }

    /// <summary>
    /// Met once KillEnemy reaches value. With value 10, nine kills return false and ten return
    /// true.
    /// </summary>
    private bool CheckMaxKillEnemy(AchievementsCondition AchievementsCondition)
    {
        if (AchievementsCondition.value > GameManager.me.KillEnemy)
            return false; 
        return true;
    }

    /// <summary>
    /// Met while Die is at most value.
    /// </summary>
    private bool CheckMinDie(AchievementsCondition AchievementsCondition)
    {
        if (AchievementsCondition.value < GameManager.me.Die)
            return false;
        return true;
    }
     /// <summary>
     /// Met once HiddenItems is at least value.
     /// </summary>
     private bool CheckGetHiddenItem(AchievementsCondition AchievementsCondition)
    {
        if (AchievementsCondition.value > GameManager.me.HiddenItems)
            return false;
        return true;
    }

}
