/*
 * What the game manager asks of the endless track: reset it, switch its theme, and change the
 * items on it (double gold and score, the high gold of a flight, clearing obstacles, stopping the
 * items' coroutines).
 */
public interface ITrack
{
    int GetCurItemIndex();
    void OnReset();
    void SwitchGoldStatus(bool isDouble);
    void SwitchScoreStatus(bool isDouble);
    void ShowHighGold(bool isShow);
    void ClearObstacle(float playerZ, float range);
    void StopItemCoroutine();
    void SwitchTrackTheme(int themeId);
}
