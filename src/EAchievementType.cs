/// <summary>
/// Numbered from 0 in the order of AchievementManager.Unlock's switch, since achievementsUnlocked
/// is indexed by the value.
/// </summary>
public enum EAchievementType
{
    InstallBouncyBallBlast,
    Play5Games,
    Play25Games,
    Play100Games,
    UpgradeFireSpeedTo30BPS,
    UpgradeFireSpeedTo50BPS,
    UpgradeFireSpeedTo100BPS,
    Blast100Balls,
    Blast500Balls,
    Blast1000Balls,
    Blast5000Balls,
    PlayTomorrow,
    Play3ConsecutiveDays,
    Play7ConsecutiveDays,
    Reach50Levels,
    Reach100Levels,
    Reach500Levels,
    Reach1000Levels,
    Get10Cannons,
    Score1000PointsInOneGame,
    Score25000PointsInOneGame,
    Score100000PointsInOneGame
}
