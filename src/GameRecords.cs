/*
 * Plain data holders for one game. EnemyDeadInfo holds a killed enemy's score, Transform and
 * headshot flag. GameRecords keeps the map, level, kill and headshot counts, finish type and time
 * left, and its properties store values unchanged.
 */
using UnityEngine;

public class EnemyDeadInfo
{
    public int score;
    public Transform transform;
    public bool headShot;
}

public class GameRecords
{
    private int _enemyKills;
    private int _headShotCount;

    public int MapId { get;  set; }
    public int LevelDiffcutly { get; private set; }
    public int Level = 1;

    public int EnemyKills
    {
        get
        {
            return _enemyKills;
        }
        set
        {
            _enemyKills = value;

        }
    }

    public int HeadShotCount
    {
        get
        {
            return _headShotCount;
        }
        set
        {
            _headShotCount = value;

        }
    }


    public GameFinishType FinishType { get; set; }
    public int TimeLeft { get; set; }

}
